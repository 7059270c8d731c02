// Stand-in for the host application's instrument framework: instrument factories and instruments, and
// the host's calls into them to add lines, configure, query, run, exchange and follow device discovery.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using NationalInstruments.Composition;
using NationalInstruments.InstrumentFramework;
using NationalInstruments.InstrumentFramework.Converters;
using NationalInstruments.SystemDesigner;
using NationalInstruments.SystemDesigner.DriverOperationsFramework;
using Newtonsoft.Json.Linq;

namespace NationalInstruments.Composition
{
    public interface ICompositionHost
    {
    }
}

namespace NationalInstruments.InstrumentFramework.Converters
{
    public interface IExceptionTranslator
    {
    }
}

namespace NationalInstruments.SystemDesigner.Utility
{
    public static class Features
    {
        public static FeatureToggle UseSystemDesignerDesignDevicesInPanels { get; } = new FeatureToggle();
    }

    public sealed class FeatureToggle
    {
        public bool IsToggled { get; set; }
    }
}

namespace NationalInstruments.InstrumentFramework
{
    public enum StartupBehavior
    {
        DoNotStart,
        RequiresRestart,
    }

    [Flags]
    public enum ViewType
    {
        Graph = 1,
        Table = 2,
    }

    public enum InstrumentPanelsPresentation
    {
        Default,
    }

    // Services that the host hands to an instrument, which the plug-in passes on without calling them.
    public interface IDriverAttributeFactory
    {
    }

    public interface IInstrumentNotificationCollection
    {
    }

    public interface ICeipLogger
    {
    }

    public interface IAttributeSourceManager
    {
    }

    public interface IInstrumentErrorStrategy
    {
    }

    public interface IRunModeInformation
    {
    }

    public interface IInstrumentView
    {
    }

    public sealed class RunModeInformation : IRunModeInformation
    {
    }

    /// <summary>
    /// Exports an instrument factory to the host under the instrument's unlocalized name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExportInstrumentFactoryAttribute : Attribute
    {
        public ExportInstrumentFactoryAttribute(string instrumentName)
        {
            InstrumentName = instrumentName;
        }

        public string InstrumentName { get; }
    }

    public interface IInstrumentFactory
    {
        string Name { get; }

        string Description { get; }

        string SignalType { get; }

        double Weight { get; }

        IInstrument CreateInstrument(InstrumentConstructorParameters parameters);
    }

    public sealed class InstrumentConstructorParameters
    {
        public IDriverFactory DriverFactory { get; set; }

        public IDeviceManager DeviceManager { get; set; }

        public IDriverAttributeFactory DriverAttributeFactory { get; set; }

        public IInstrumentNotificationCollection NotificationCollection { get; set; }

        public ICompositionHost CompositionHost { get; set; }

        public ICeipLogger Logger { get; set; }
    }

    /// <summary>
    /// An instrument as the host drives it.
    /// </summary>
    public interface IInstrument
    {
        BaseInstrumentMemento Memento { get; }

        DeviceListInformation DeviceList { get; }

        IInstrumentViewModel ViewModel { get; }

        /// <summary>
        /// Adds lines on the next sources offered; refused while the memento can add none.
        /// </summary>
        IReadOnlyList<IChannel> AddChannels();

        void RemoveChannel(IChannel channel);

        void EnableChannel(IChannel channel, bool enabled);

        /// <summary>
        /// Configures the driver from the memento; afterwards the instrument's operations count as validated.
        /// </summary>
        void UpdateConfiguration();

        void QueryConfiguration();

        /// <summary>
        /// Starts the instrument, which then polls every poll interval until it stops.
        /// </summary>
        void Start();

        /// <summary>
        /// Runs one step: executes the operations and lets the view model follow the changed attributes.
        /// </summary>
        void Poll();

        void Stop();

        JObject ExportConfiguration();

        void ImportConfiguration(JObject configuration);
    }

    public interface IInstrumentViewModel
    {
        IEnumerable<IData> CaptureData { get; }

        bool CanCapture { get; }

        bool SupportsCapture { get; }

        void OnChangeAttributes(IInstrument instrument, IReadOnlyCollection<IAttribute> attributes);
    }

    public interface IData
    {
        object Value { get; }

        string Name { get; }
    }

    public interface IUpdateInformation
    {
        IEnumerable<IChannel> RemovedChannels { get; }

        UpdateBehavior UpdateBehaviorFlags { get; }
    }

    public sealed class UpdateInformation : IUpdateInformation
    {
        public UpdateInformation(IEnumerable<IChannel> removedChannels, UpdateBehavior updateBehaviorFlags)
        {
            RemovedChannels = removedChannels;
            UpdateBehaviorFlags = updateBehaviorFlags;
        }

        public IEnumerable<IChannel> RemovedChannels { get; }

        public UpdateBehavior UpdateBehaviorFlags { get; }
    }

    public interface IInstrumentOperations<TInstrumentMemento, TDriverOperations>
    {
        bool Validated { get; set; }

        bool ShouldClearConfiguration(IUpdateInformation updateInformation);

        void UpdateConfiguration(TInstrumentMemento instrumentMemento, IUpdateInformation updateInformation);

        void QueryConfiguration(TInstrumentMemento instrumentMemento);

        void Start(TInstrumentMemento instrumentMemento);
    }

    public abstract class BaseInstrumentOperations<TInstrumentMemento, TDriverOperations> : IInstrumentOperations<TInstrumentMemento, TDriverOperations>
        where TDriverOperations : IDriverOperations
    {
        protected BaseInstrumentOperations(IDriverFactory driverFactory, TDriverOperations driverOperations, IInstrumentNotificationCollection notificationCollection)
        {
            DriverOperations = driverOperations;
        }

        /// <summary>
        /// Gets or sets whether the driver has been configured successfully since the instrument was made.
        /// </summary>
        public bool Validated { get; set; }

        protected TDriverOperations DriverOperations { get; }

        public abstract bool ShouldClearConfiguration(IUpdateInformation updateInformation);

        public abstract void UpdateConfiguration(TInstrumentMemento instrumentMemento, IUpdateInformation updateInformation);

        public abstract void UpdateImmediateAttributes(TInstrumentMemento instrumentMemento, IEnumerable<IAttribute> changedImmediateDriverAttributes);

        public abstract void QueryConfiguration(TInstrumentMemento instrumentMemento);

        public virtual void Start(TInstrumentMemento instrumentMemento)
        {
        }
    }

    public abstract class BaseInstrument<TInstrumentMemento, TDriverOperations, TDeviceCapabilities> : IInstrument, IChannelQueueManager
        where TInstrumentMemento : BaseInstrumentMemento
        where TDriverOperations : IDriverOperations
        where TDeviceCapabilities : IDeviceCapabilities
    {
        private const string InstrumentCategoryKey = "InstrumentCategory";

        private readonly List<IChannel> removedChannels = new List<IChannel>();
        private readonly object pollLock = new object();
        private readonly ICompositionHost compositionHost;
        private Dictionary<IChannel, string> configuredAliases = new Dictionary<IChannel, string>();
        private IInstrumentViewModel viewModel;
        private Timer pollTimer;

        protected BaseInstrument(InstrumentConstructorParameters parameters)
        {
            DriverFactory = parameters.DriverFactory;
            DeviceManager = parameters.DeviceManager;
            Logger = parameters.Logger;
            compositionHost = parameters.CompositionHost;
            DeviceList = new DeviceListInformation(DeviceManager);
            Memento = CreateInstrumentMemento(DeviceManager, this, parameters.DriverAttributeFactory);
            DriverOperations = (TDriverOperations)DriverFactory.CreateDriverOperations();
            Operations = CreateInstrumentOperations(DriverFactory, DriverOperations, parameters.NotificationCollection);
            Lexicon = CreateConfigurationLexicon();
            RunModeInformation = CreateRunModeInformation();
            DeviceManager.DevicesChanged += OnDevicesChanged;
        }

        public TInstrumentMemento Memento { get; }

        BaseInstrumentMemento IInstrument.Memento => Memento;

        public DeviceListInformation DeviceList { get; }

        public IInstrumentViewModel ViewModel => viewModel ?? (viewModel = CreateInstrumentViewModel(compositionHost));

        public IRunModeInformation RunModeInformation { get; }

        public abstract bool SupportsMultipleChannels { get; }

        public abstract bool ShowTargetSelector { get; }

        public abstract ViewType SupportedViewTypes { get; }

        public abstract bool SupportsSavingRunState { get; }

        /// <summary>
        /// Gets how a device discovery event updates the instrument; hardware values are queried again only
        /// where both this and the memento's filter say that they overwrite the model.
        /// </summary>
        public abstract UpdateBehavior HardwareChangeUpdateBehavior { get; }

        public abstract bool SupportsRecording { get; }

        public abstract bool CanRecord { get; }

        public abstract bool CanCapture { get; }

        public abstract StartupBehavior StartupBehavior { get; }

        public abstract bool SupportsExportConfigurationFile { get; }

        protected IDriverFactory DriverFactory { get; }

        protected IDeviceManager DeviceManager { get; }

        protected ICeipLogger Logger { get; }

        protected TDriverOperations DriverOperations { get; }

        protected IInstrumentOperations<TInstrumentMemento, TDriverOperations> Operations { get; }

        protected IConfigurationLexicon Lexicon { get; }

        protected abstract bool RemoveDeviceListInformationOnlyIfNotReferenced { get; }

        protected abstract int DefaultNumberOfChannelsToAdd { get; }

        public IReadOnlyList<IChannel> AddChannels()
        {
            if (!Memento.CanAddChannel)
            {
                throw new InvalidOperationException("No present device offers a source for a new line.");
            }

            var added = new List<IChannel>();
            for (var i = 0; i < DefaultNumberOfChannelsToAdd; i++)
            {
                var source = NextSource();
                added.Add(Memento.AddChannel(new ChannelSpecification(source, DeviceManager.GetDeviceInformationForSource(source))));
                UpdateDeviceListForSourceChange(null, source);
            }

            Memento.OnChannelsAdded(added, DeviceList);
            return added;
        }

        IChannel IChannelQueueManager.AddChannel()
        {
            return AddChannels()[0];
        }

        public void RemoveChannel(IChannel channel)
        {
            if (!Memento.CanRemoveChannel)
            {
                throw new InvalidOperationException("Lines cannot be removed.");
            }

            Memento.RemoveChannel(channel);
            removedChannels.Add(channel);
            Memento.OnChannelsRemoved(new[] { channel }, DeviceList);
        }

        public void EnableChannel(IChannel channel, bool enabled)
        {
            if (!Memento.CanEnableDisableChannel)
            {
                throw new InvalidOperationException("Lines cannot be enabled or disabled.");
            }

            channel.Enabled.CurrentValue = enabled;
        }

        public void UpdateConfiguration()
        {
            // The driver knows a line by its alias, so a line renamed since the last configuration is gone under its old one.
            var renamedChannels = Memento.Channels.Where(channel => configuredAliases.TryGetValue(channel, out var alias) && alias != channel.Alias.CurrentValue);
            var updateInformation = new UpdateInformation(removedChannels.Concat(renamedChannels).ToList(), UpdateBehavior.OverwriteFromModelToHardware);
            if (Operations.ShouldClearConfiguration(updateInformation))
            {
                DriverOperations.ClearConfiguration();
            }

            Operations.UpdateConfiguration(Memento, updateInformation);
            removedChannels.Clear();
            configuredAliases = Memento.Channels.ToDictionary(channel => channel, channel => channel.Alias.CurrentValue);
            OnNotifyUpdateConfiguration();
            Operations.Validated = true;
        }

        public void QueryConfiguration()
        {
            Operations.QueryConfiguration(Memento);
        }

        public void Start()
        {
            Operations.Start(Memento);
            var pollInterval = (int)PollingOperations.GetPollInterval(Memento);
            pollTimer = new Timer(_ => PollOnTimer(), null, pollInterval, pollInterval);
        }

        public void Poll()
        {
            lock (pollLock)
            {
                PollingOperations.Execute(Memento);
                ViewModel.OnChangeAttributes(this, Array.Empty<IAttribute>());
            }
        }

        public void Stop()
        {
            pollTimer?.Dispose();
            pollTimer = null;
            ((ITriggeredInstrumentOperations<TInstrumentMemento, TDriverOperations>)Operations).Cancel();
        }

        public JObject ExportConfiguration()
        {
            var configuration = new JObject { [InstrumentCategoryKey] = Lexicon.InstrumentCategory };
            Memento.ExchangeMementoConfiguration(Lexicon, configuration, true);
            return configuration;
        }

        public void ImportConfiguration(JObject configuration)
        {
            Memento.ExchangeMementoConfiguration(Lexicon, configuration, false);
        }

        public abstract IEnumerable<IAttributeSourceManager> CreateAttributeSourceManagersForInstruments();

        /// <summary>
        /// Called after the operations have configured the driver.
        /// </summary>
        public abstract void OnNotifyUpdateConfiguration();

        public abstract IInstrumentViewModel CreateInstrumentViewModel(ICompositionHost host);

        protected void SynchronizeLatchedSourcesFromDriverToModel()
        {
            // A driver of this host never changes a configured source by itself, so the latched sources are
            // already the model's.
        }

        /// <summary>
        /// Adds the device of the current source to the device list, and removes the device of the previous
        /// one unless the list keeps devices that a channel still uses.
        /// </summary>
        protected void UpdateDeviceListForSourceChange(string previousSource, string currentSource)
        {
            if (previousSource != null)
            {
                var previousDevice = DeviceManager.GetDeviceInformationForSource(previousSource);
                var referenced = Memento.HardwareChannels.Any(channel => previousDevice.DeviceCapabilities.Sources.Contains(channel.Source.CurrentValue));
                if (!referenced || !RemoveDeviceListInformationOnlyIfNotReferenced)
                {
                    DeviceList.DeviceNames.Remove(previousDevice.Name);
                }
            }

            if (currentSource != null)
            {
                DeviceList.DeviceNames.Add(DeviceManager.GetDeviceInformationForSource(currentSource).Name);
            }
        }

        protected abstract bool TryGetCustomInstrumentErrorStrategy(Exception e, out IInstrumentErrorStrategy errorStrategy);

        protected abstract IExceptionTranslator GetCustomExceptionTranslator();

        protected abstract IRunModeInformation CreateRunModeInformation();

        protected abstract TInstrumentMemento CreateInstrumentMemento(IDeviceManager deviceManager, IChannelQueueManager channelQueueManager, IDriverAttributeFactory driverAttributeFactory);

        protected abstract IInstrumentOperations<TInstrumentMemento, TDriverOperations> CreateInstrumentOperations(IDriverFactory driverFactory, TDriverOperations driverOperations, IInstrumentNotificationCollection notificationCollection);

        protected abstract IConfigurationLexicon CreateConfigurationLexicon();

        protected abstract string GetDefaultFunctionForDevice(IDeviceCapabilities deviceCapabilities);

        protected abstract IDeviceInformation GetDefaultDevice(IDeviceManager deviceManager);

        private IPollingInstrumentOperations<TInstrumentMemento, TDriverOperations> PollingOperations
            => (IPollingInstrumentOperations<TInstrumentMemento, TDriverOperations>)Operations;

        private string NextSource()
        {
            // The first source offered that no line of this instrument uses yet, else the first offered.
            var offered = DeviceManager.Devices
                .SelectMany(device => device.DeviceCapabilities.Sources)
                .Where(DeviceManager.IsSourceAvailable)
                .ToList();
            var used = Memento.HardwareChannels.Select(channel => channel.Source.CurrentValue);
            return offered.Except(used).DefaultIfEmpty(offered.First()).First();
        }

        private void PollOnTimer()
        {
            try
            {
                Poll();
            }
            catch (Exception e)
            {
                // A failed poll stops polling, as the host stops an instrument whose run fails.
                pollTimer?.Dispose();
                Trace.TraceError($"{Memento.Name} stopped polling: {e.Message}");
            }
        }

        private void OnDevicesChanged(IReadOnlyCollection<IDeviceInformation> devices)
        {
            var filter = Memento.FilterForDeviceEvents;
            if (!filter.ShouldNotify(devices))
            {
                return;
            }

            foreach (var observer in Memento.DeviceDiscoveryObservers)
            {
                observer.OnDevicesChanged(DeviceManager);
            }

            var updateBehavior = filter.GetUpdateBehavior(devices) & HardwareChangeUpdateBehavior;
            if (updateBehavior.HasFlag(UpdateBehavior.OverwriteFromHardware))
            {
                QueryConfiguration();
            }
        }

        private sealed class ChannelSpecification : IChannelSpecification
        {
            public ChannelSpecification(string source, IDeviceInformation device)
            {
                Source = source;
                ProductIdentifier = device.ProductIdentifier;
                DeviceConnectionMode = device.DeviceConnectionMode;
                DevicePresence = device.DevicePresence;
            }

            public string Source { get; }

            public string ProductIdentifier { get; }

            public DeviceConnectionMode DeviceConnectionMode { get; }

            public DevicePresence DevicePresence { get; }
        }
    }
}

namespace NationalInstruments.SystemDesigner.DriverOperationsFramework
{
    public interface IPollingInstrumentOperations<TInstrumentMemento, TDriverOperations>
    {
        /// <summary>
        /// Gets the time between two polls, in milliseconds.
        /// </summary>
        double GetPollInterval(TInstrumentMemento instrumentMemento);

        void Execute(TInstrumentMemento instrumentMemento);
    }

    public interface ITriggeredInstrumentOperations<TInstrumentMemento, TDriverOperations>
    {
        void Execute(TInstrumentMemento instrumentMemento);

        void Cancel();
    }
}

namespace NationalInstruments.SystemDesigner.Document
{
    public abstract class BaseInstrumentViewModel : IInstrumentViewModel
    {
        protected BaseInstrumentViewModel(IInstrument instrument, ICompositionHost host)
        {
            Instrument = instrument;
        }

        public IInstrument Instrument { get; }

        public abstract IEnumerable<IData> CaptureData { get; }

        public abstract bool CanCapture { get; }

        public abstract bool SupportsCapture { get; }

        public abstract IInstrumentView CreateVisualizationView();

        public virtual void OnChangeAttributes(IInstrument instrument, IReadOnlyCollection<IAttribute> attributes)
        {
        }

        protected abstract IEnumerable<IAttribute> GetAttributesCausingLayoutChange();
    }

    public sealed class Data : IData
    {
        public Data(object value, string name)
        {
            Value = value;
            Name = name;
        }

        public object Value { get; }

        public string Name { get; }
    }
}
