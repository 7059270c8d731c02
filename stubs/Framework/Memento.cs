// Stand-in for the host application's instrument framework: the instrument memento, which holds an
// instrument's channels and settings.
using System;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.SystemDesigner;
using Newtonsoft.Json.Linq;

namespace NationalInstruments.SystemDesigner.DemoManager.SIM
{
    public sealed class EmptyDisplaySettings : InstrumentFramework.IDisplaySettings
    {
    }
}

namespace NationalInstruments.InstrumentFramework
{
    public interface IDisplaySettings
    {
    }

    /// <summary>
    /// Decides whether a device discovery event concerns an instrument, and how the instrument is updated for it.
    /// </summary>
    public interface IDeviceDiscoveryNotificationFilter
    {
        bool ShouldNotify(IEnumerable<IDeviceInformation> devicesInvolvedInDiscoveryEvent);

        UpdateBehavior GetUpdateBehavior(IEnumerable<IDeviceInformation> devicesInvolvedInDiscoveryEvent);
    }

    public sealed class DeviceDiscoveryNotificationFilter : IDeviceDiscoveryNotificationFilter
    {
        private readonly Func<IEnumerable<IDeviceInformation>, bool> shouldNotify;
        private readonly Func<IEnumerable<IDeviceInformation>, UpdateBehavior> getUpdateBehavior;

        public DeviceDiscoveryNotificationFilter(
            Func<IEnumerable<IDeviceInformation>, bool> shouldNotify,
            Func<IEnumerable<IDeviceInformation>, UpdateBehavior> getUpdateBehavior)
        {
            this.shouldNotify = shouldNotify;
            this.getUpdateBehavior = getUpdateBehavior;
        }

        public bool ShouldNotify(IEnumerable<IDeviceInformation> devicesInvolvedInDiscoveryEvent)
        {
            return shouldNotify(devicesInvolvedInDiscoveryEvent);
        }

        public UpdateBehavior GetUpdateBehavior(IEnumerable<IDeviceInformation> devicesInvolvedInDiscoveryEvent)
        {
            return getUpdateBehavior(devicesInvolvedInDiscoveryEvent);
        }
    }

    /// <summary>
    /// The instrument's device list: the names of the devices that its channels use.
    /// </summary>
    public sealed class DeviceListInformation
    {
        public DeviceListInformation(IDeviceManager deviceManager)
        {
            DeviceManager = deviceManager;
        }

        public IDeviceManager DeviceManager { get; }

        public ISet<string> DeviceNames { get; } = new SortedSet<string>();
    }

    public static class InstrumentMementoUtility
    {
        public static void ThrowIfAnyChannelsAreMissing(BaseInstrumentMemento instrumentMemento)
        {
            var missing = instrumentMemento.HardwareChannels
                .Where(channel => channel.DevicePresence == DevicePresence.NotPresent)
                .Select(channel => channel.Name.CurrentValue)
                .ToList();
            if (missing.Count > 0)
            {
                throw new InvalidOperationException($"The devices of these lines are missing: {string.Join(", ", missing)}.");
            }
        }
    }

    public abstract class BaseInstrumentMemento
    {
        private readonly ChannelCollection channels = new ChannelCollection();

        protected BaseInstrumentMemento(
            string name,
            MonitorMode monitorMode,
            IChannelQueueManager channelQueueManager,
            IDisplaySettings displaySettings,
            IDriverAttributeFactory driverAttributeFactory,
            INameValidator nameValidator,
            ICeipLogger logger)
        {
            Name = name;
            MonitorMode = monitorMode;
            ChannelQueueManager = channelQueueManager;
            DisplaySettings = displaySettings;
            NameValidator = nameValidator;
            Logger = logger;
        }

        public string Name { get; }

        public MonitorMode MonitorMode { get; }

        public IDisplaySettings DisplaySettings { get; }

        public IChannelCollection Channels => channels;

        public IEnumerable<HardwareChannel> HardwareChannels => channels.OfType<HardwareChannel>();

        public abstract string ChannelType { get; }

        public abstract int PreferredNumberOfChannels { get; }

        public abstract bool CanAddChannel { get; }

        public abstract bool CanRemoveChannel { get; }

        public abstract bool CanEnableDisableChannel { get; }

        protected internal abstract IDeviceDiscoveryNotificationFilter FilterForDeviceEvents { get; }

        protected internal abstract IEnumerable<IDeviceDiscoveryObserver> DeviceDiscoveryObservers { get; }

        protected IChannelQueueManager ChannelQueueManager { get; }

        protected INameValidator NameValidator { get; }

        protected ICeipLogger Logger { get; }

        /// <summary>
        /// Gets the format of a new channel's name, given its index.
        /// </summary>
        protected abstract string ChannelNameFormat { get; }

        /// <summary>
        /// Gets the format of a new channel's alias, given the memento's name and the channel's index.
        /// </summary>
        protected abstract string ChannelAliasFormat { get; }

        public abstract void OnChannelsAdded(IEnumerable<IChannel> channelList, DeviceListInformation deviceListInformation);

        public abstract void OnChannelsRemoved(IEnumerable<IChannel> channelList, DeviceListInformation deviceListInformation);

        /// <summary>
        /// Creates the attributes of the instrument's own configuration pane.
        /// </summary>
        public IEnumerable<IViewModelAttribute> CreateConfigurationPaneViewModelAttributes(IInstrument instrument)
        {
            return CreateMementoConfigurationPaneViewModelAttributesForDocument(instrument);
        }

        internal IChannel AddChannel(IChannelSpecification specification)
        {
            // The first index whose name no channel has yet, so a removed channel's name is given again.
            var index = 0;
            while (channels.Any(channel => channel.Name.CurrentValue == string.Format(ChannelNameFormat, index)))
            {
                index++;
            }

            var added = CreateChannel(
                string.Format(ChannelNameFormat, index),
                string.Format(ChannelAliasFormat, Name, index),
                channels.Count,
                channels,
                specification);
            channels.Add(added);
            return added;
        }

        internal void RemoveChannel(IChannel channel)
        {
            channels.Remove(channel);
        }

        protected internal abstract void ExchangeMementoConfiguration(IConfigurationLexicon lexicon, JContainer container, bool export);

        protected bool IsDeviceNamePresentInChannelCollection(IEnumerable<IDeviceInformation> devices)
        {
            return devices.Any(device => HardwareChannels.Any(channel => device.DeviceCapabilities.Sources.Any(channel.ShouldConsiderSource.Invoke)));
        }

        protected void UpdateDevicePresenceForChannels(DeviceListInformation deviceListInformation)
        {
            foreach (var channel in HardwareChannels)
            {
                channel.UpdateDevicePresence(deviceListInformation.DeviceManager);
            }
        }

        protected abstract IChannel CreateChannel(string name, string alias, int channelIndex, IChannelCollection channelCollection, IChannelSpecification specification);

        protected abstract IEnumerable<IAttribute> CollectSynchronizedAttributes();

        protected abstract void UpdateAttributeAccessInternal(bool initialize);

        protected abstract IEnumerable<IViewModelAttribute> CreateMementoConfigurationPaneViewModelAttributesForDocument(IInstrument instrument);

        private sealed class ChannelCollection : List<IChannel>, IChannelCollection
        {
        }
    }
}
