// Stand-in for the host application's instrument framework: channels, the lines of an instrument.
using System;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.SystemDesigner;
using Newtonsoft.Json.Linq;

namespace NationalInstruments.InstrumentFramework
{
    /// <summary>
    /// Called when a source that is not supported is switched to a supported one, with the old and new source.
    /// </summary>
    public delegate void SourceSearchNotificationHandler(string previousSource, string currentSource);

    public interface IChannel
    {
        IAttribute<string> Name { get; }

        IAttribute<string> Alias { get; }

        IBooleanAttribute Enabled { get; }
    }

    public interface IChannelCollection : IEnumerable<IChannel>
    {
    }

    public interface IChannelSpecification
    {
        string Source { get; }

        string ProductIdentifier { get; }

        DeviceConnectionMode DeviceConnectionMode { get; }

        DevicePresence DevicePresence { get; }
    }

    public sealed class HardwareChannelConstructorParameters<TDeviceCapabilities>
        where TDeviceCapabilities : IDeviceCapabilities
    {
        public HardwareChannelConstructorParameters(
            string name,
            string alias,
            string source,
            int channelIndex,
            IChannelCollection channelCollection,
            INameValidator nameValidator,
            string productIdentifier,
            DeviceConnectionMode deviceConnectionMode,
            DevicePresence devicePresence,
            TDeviceCapabilities deviceCapabilities,
            ICeipLogger logger)
        {
            Name = name;
            Alias = alias;
            Source = source;
            ChannelIndex = channelIndex;
            ChannelCollection = channelCollection;
            NameValidator = nameValidator;
            ProductIdentifier = productIdentifier;
            DeviceConnectionMode = deviceConnectionMode;
            DevicePresence = devicePresence;
            DeviceCapabilities = deviceCapabilities;
            Logger = logger;
        }

        public string Name { get; }

        public string Alias { get; }

        public string Source { get; }

        public int ChannelIndex { get; }

        public IChannelCollection ChannelCollection { get; }

        public INameValidator NameValidator { get; }

        public string ProductIdentifier { get; }

        public DeviceConnectionMode DeviceConnectionMode { get; }

        public DevicePresence DevicePresence { get; }

        public TDeviceCapabilities DeviceCapabilities { get; }

        public ICeipLogger Logger { get; }
    }

    public abstract class BaseChannel : IChannel
    {
        protected BaseChannel(string name, string alias, IChannelCollection channelCollection, INameValidator nameValidator)
        {
            Name = new InstrumentAttribute<string>(name);
            Alias = new InstrumentAttribute<string>(alias);
            // In this stub, every new channel starts enabled, with its plot colour fixed to Black.
            Enabled = new BooleanAttribute(true, AttributeAccessBehavior.ReadWrite, UpdateBehavior.OverwriteFromModelToHardware, new HelpSource("Channel.Enabled"), bool.TrueString, bool.FalseString);
            PlotColor = new InstrumentAttribute<string>("Black");
            ChannelCollection = channelCollection;
            NameValidator = nameValidator;
        }

        protected BaseChannel(BaseChannel clone, IChannelCollection channelCollection)
        {
            Name = clone.Name.Duplicate();
            Alias = clone.Alias.Duplicate();
            Enabled = clone.Enabled.Duplicate();
            PlotColor = clone.PlotColor.Duplicate();
            ChannelCollection = channelCollection;
            NameValidator = clone.NameValidator;
        }

        public IAttribute<string> Name { get; }

        public IAttribute<string> Alias { get; }

        public IBooleanAttribute Enabled { get; }

        public IAttribute<string> PlotColor { get; }

        protected IChannelCollection ChannelCollection { get; }

        protected INameValidator NameValidator { get; }

        public abstract IChannel Duplicate(IChannelCollection channelCollection);

        public abstract IEnumerable<IViewModelAttribute> CreateConfigurationPaneViewModelAttributes(IInstrument instrument);

        public abstract ISelectableItemViewModel CreateSelectableItemViewModel(IInstrument instrument);

        public abstract ITableRowViewModel CreateTableRowViewModel(IInstrument instrument);

        public abstract IEnumerable<IAttribute> GetChannelAttributesCausingLayoutChange();

        public abstract IAttribute GetGroupByAttributeForTable();

        /// <summary>
        /// Gets whether the alias is one that the driver accepts and no other channel of the collection has.
        /// </summary>
        protected bool CanApplyAlias(string alias)
        {
            return NameValidator.IsValidName(alias)
                && !ChannelCollection.Any(channel => channel != this && channel.Alias.CurrentValue == alias);
        }
    }

    /// <summary>
    /// A channel on a line of a device: its source, the presence of its device, and the source change
    /// latched until the instrument has handled it.
    /// </summary>
    public abstract class HardwareChannel : BaseChannel, IDeviceDiscoveryObserver
    {
        private const string SourceKey = "Source";

        private readonly IAttribute<string> pinoutHelpSource;

        protected HardwareChannel(string name, string alias, string productIdentifier, DevicePresence devicePresence, IChannelCollection channelCollection, INameValidator nameValidator)
            : base(name, alias, channelCollection, nameValidator)
        {
            DevicePresence = devicePresence;
            DeviceModelName = new InstrumentAttribute<string>(productIdentifier, AttributeAccessBehavior.AlwaysReadOnly);
            // In this stub, the accessory model is always empty, and no accessory is looked up for
            // the device.
            AccessoryModelName = new InstrumentAttribute<string>(string.Empty, AttributeAccessBehavior.AlwaysReadOnly);
            pinoutHelpSource = new InstrumentAttribute<string>(string.Empty, AttributeAccessBehavior.AlwaysReadOnly);
        }

        protected HardwareChannel(HardwareChannel clone, IChannelCollection channelCollection)
            : base(clone, channelCollection)
        {
            DevicePresence = clone.DevicePresence;
            DeviceModelName = clone.DeviceModelName.Duplicate();
            AccessoryModelName = clone.AccessoryModelName.Duplicate();
            pinoutHelpSource = clone.pinoutHelpSource.Duplicate();
        }

        public abstract IEnumAttribute<string> Source { get; protected set; }

        public abstract IEnumAttribute<string> ActiveFunction { get; protected set; }

        public DevicePresence DevicePresence { get; private set; }

        public IAttribute<string> DeviceModelName { get; }

        public IAttribute<string> AccessoryModelName { get; }

        public string LatchedPreviousSource { get; private set; }

        public string LatchedCurrentSource { get; private set; }

        /// <summary>
        /// Gets whether a source of a device is this channel's, which ties the channel to the device's discovery events.
        /// </summary>
        protected internal abstract Predicate<string> ShouldConsiderSource { get; }

        protected abstract bool PreventRenamesWhenPidsAreDifferent { get; }

        protected abstract bool UpdateSourceDropDownOnForceRename { get; }

        protected abstract bool AllowAutomaticSourceSwitchWhenSourceUnsupported { get; }

        public bool IsSourceChangeLatched()
        {
            return LatchedCurrentSource != null;
        }

        /// <summary>
        /// Latches a change of source; changes latched before the latch is released add up to one change.
        /// </summary>
        public void LatchSourceChange(string previousSource, string currentSource)
        {
            if (previousSource == currentSource)
            {
                return;
            }

            if (!IsSourceChangeLatched())
            {
                LatchedPreviousSource = previousSource;
            }

            LatchedCurrentSource = currentSource;
        }

        public void UnlatchSourceChange()
        {
            LatchedPreviousSource = null;
            LatchedCurrentSource = null;
        }

        /// <summary>
        /// Presence is updated before the source list is refreshed, so the hook that follows sees
        /// both the new presence and the refreshed sources.
        /// </summary>
        void IDeviceDiscoveryObserver.OnDevicesChanged(IDeviceManager deviceManager)
        {
            UpdateDevicePresence(deviceManager);
            UpdateSourceAttribute();
            OnDiscoveredChannelsChanged();
        }

        internal void ExchangeConfiguration(IConfigurationLexicon lexicon, JContainer container, bool export)
        {
            lexicon.ExchangeConfiguration(container, nameof(Name), Name, export);
            lexicon.ExchangeConfiguration(container, nameof(Alias), Alias, export);
            lexicon.ExchangeConfiguration(container, SourceKey, Source, export);
            lexicon.ExchangeConfiguration(container, nameof(Enabled), Enabled, export);
            ExchangeHardwareChannelConfiguration(lexicon, container, export);
        }

        /// <summary>
        /// Takes the presence of the device that the device manager has for this channel's source.
        /// </summary>
        internal void UpdateDevicePresence(IDeviceManager deviceManager)
        {
            UpdateDevicePresence(deviceManager.GetDeviceInformationForSource(Source.CurrentValue).DevicePresence);
        }

        protected void UpdateDevicePresence(DevicePresence devicePresence)
        {
            DevicePresence = devicePresence;
        }

        protected IEnumAttribute<string> CreateSourceAttribute(string source, UpdateBehavior updateBehavior)
        {
            return AttributeFactory.CreateEnumAttribute(
                AttributeAccessBehavior.ReadWrite,
                updateBehavior,
                new HelpSource("Channel.Source"),
                Enumerable.Empty<KeyValuePair<string, string>>(),
                source);
        }

        /// <summary>
        /// Refreshes the values that the source offers from the supported sources, keeping its value.
        /// </summary>
        protected void UpdateSourceAttribute()
        {
            Source.UpdateSupportedEnumValueInformationPairsAndValue(
                GetSupportedSources().Select(source => new KeyValuePair<string, string>(source, source)),
                Source.CurrentValue);
        }

        /// <summary>
        /// Refreshes the values that the source offers; a source that is not among them, while there are any,
        /// is switched to the first when allowed, else refused. The source of a channel whose device is not
        /// present is kept, as <see cref="InstrumentMementoUtility.ThrowIfAnyChannelsAreMissing"/> reports it.
        /// </summary>
        protected void UpdateSourceAttribute(bool allowAutomaticSourceSwitch, SourceSearchNotificationHandler handler)
        {
            UpdateSourceAttribute();
            var supportedSources = Source.SupportedEnumValueInformationPairs.Select(pair => pair.Key).ToList();
            if (DevicePresence == DevicePresence.NotPresent || supportedSources.Count == 0 || supportedSources.Contains(Source.CurrentValue))
            {
                return;
            }

            if (!allowAutomaticSourceSwitch)
            {
                throw new AttributeValidationException(Source, $"No present device offers the source '{Source.CurrentValue}' of {Name.CurrentValue}.");
            }

            var previousSource = Source.CurrentValue;
            Source.CurrentValue = supportedSources[0];
            handler?.Invoke(previousSource, Source.CurrentValue);
        }

        protected IEnumerable<string> GetAvailableNonMissingSources()
        {
            // The supported sources are those of present devices, so none of them is missing.
            return GetSupportedSources();
        }

        protected void UpdatePinoutHelpSourceForChannelSource(string source)
        {
            pinoutHelpSource.CurrentValue = source;
        }

        protected IEnumerable<IViewModelAttribute> CreateDocumentationGroupViewModelAttributes(IInstrument instrument, IGroupViewModelAttribute parent)
        {
            return new[] { pinoutHelpSource.CreateReadOnlyStringViewModelAttribute(instrument, parent, Resources.Strings.Pinout) };
        }

        protected abstract IEnumerable<string> GetSupportedSources();

        protected abstract IEnumerable<string> GetAvailableSources();

        protected abstract void OnDiscoveredChannelsChanged();

        protected abstract IEnumerable<IAttribute> CollectSynchronizedHardwareChannelAttributes();

        protected abstract void ExchangeHardwareChannelConfiguration(IConfigurationLexicon lexicon, JContainer container, bool export);
    }

    public abstract class HardwareChannel<TDriverOperations, TDeviceCapabilities> : HardwareChannel
        where TDriverOperations : IDriverOperations
        where TDeviceCapabilities : IDeviceCapabilities
    {
        protected HardwareChannel(HardwareChannelConstructorParameters<TDeviceCapabilities> parameters)
            : base(parameters.Name, parameters.Alias, parameters.ProductIdentifier, parameters.DevicePresence, parameters.ChannelCollection, parameters.NameValidator)
        {
            DeviceCapabilities = parameters.DeviceCapabilities;
        }

        protected HardwareChannel(HardwareChannel<TDriverOperations, TDeviceCapabilities> clone, IChannelCollection channelCollection)
            : base(clone, channelCollection)
        {
            DeviceCapabilities = clone.DeviceCapabilities;
        }

        protected TDeviceCapabilities DeviceCapabilities { get; }

        public void Configure(TDriverOperations driverOperations, IUpdateInformation updateInformation)
        {
            ConfigureChannel(driverOperations, null, updateInformation);
        }

        protected abstract void ConfigureChannel(TDriverOperations driverOperations, SourceSearchNotificationHandler handler, IUpdateInformation updateInformation);
    }
}
