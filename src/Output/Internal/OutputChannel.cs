using Newtonsoft.Json.Linq;
using Resources = NationalInstruments.InstrumentFramework.Digital.Resources;

namespace NationalInstruments.InstrumentFramework.Digital.Output.Internal
{
    /// <summary>
    /// Provides a model object to manage state of digital output channels.
    /// </summary>
    internal sealed class OutputChannel : Digital.Internal.Channel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OutputChannel"/> class.
        /// </summary>
        /// <param name="parameters">The parameters to use to construct the object.</param>
        public OutputChannel(HardwareChannelConstructorParameters<IDeviceCapabilities> parameters)
            : base(parameters)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OutputChannel"/> class.
        /// </summary>
        /// <param name="clone">The object to copy to create this instance.</param>
        /// <param name="channelCollection">The parent <see cref="IChannelCollection" /> that contains this new instance.</param>
        public OutputChannel(OutputChannel clone, IChannelCollection channelCollection)
            : base(clone, channelCollection)
        {
        }

        /// <summary>
        /// Gets the line direction of the channel.
        /// </summary>
        protected override LineDirection LineDirectionValue => LineDirection.Write;

        /// <summary>
        /// Gets the behavior for the state controller mode. 
        /// </summary>
        /// <remarks>
        /// As a writer, the state controller mode is always read only with a monitor mode value.
        /// </remarks>
        protected override AttributeAccessBehavior StateControllerModeAccess => AttributeAccessBehavior.MonitorModeReadOnly;

        /// <summary>
        /// Gets the configuration group label that identifies the channel in the configuration pane.
        /// </summary>
        protected override string ConfigurationGroupLabel => Resources.Strings.Output;

        /// <inherit />
        public override void Query(IDriverOperations driverOperations)
        {
            // A missing device is skipped so its last known values are kept rather than
            // overwritten by a failed query.
            if (DevicePresence == DevicePresence.NotPresent)
            {
                // The device is not present, do not attempt to update.
                return;
            }

            string alias = Alias.CurrentValue;
            driverOperations.QueryWrite(
                alias,
                out bool enabled,
                out string source);

            // Enabled is always taken from the driver, but Source changes only for enabled
            // channels.
            Enabled.CurrentValue = enabled;
            if (!enabled)
            {
                // only the queried "Enabled" value should be stored when the channel is disabled, others are defaults
                return;
            }

            Source.CurrentValue = source;
        }

        /// <inherit />
        public override IChannel Duplicate(IChannelCollection channelCollection)
        {
            return new OutputChannel(this, channelCollection);
        }

        /// <summary>
        /// Configures the internal driver for Digital output channel.
        /// </summary>
        /// <param name="driverOperations">The driver operations used to operate on the driver.</param>
        /// <param name="handler">The device changed notification handler. This may be null.</param>
        /// <param name="updateInformation">The nature of the update that is being performed.</param>
        protected override void ConfigureChannel(IDriverOperations driverOperations, SourceSearchNotificationHandler handler, IUpdateInformation updateInformation)
        {
            // Device presence is looked up again only when the source changed. An unchanged source
            // keeps the presence it already has.
            if (Source.CurrentValue != PreviousSource.CurrentValue)
            {
                var deviceInformation = driverOperations.DeviceManager.GetDeviceInformationForSource(Source.CurrentValue);
                UpdateDevicePresence(deviceInformation.DevicePresence);

                // If the device changed, the source may have been set to a valid source on
                // an incompatible device. We need to update the source attribute handling
                // to coerce the source or throw an attribute validation exception.
                UpdateSourceAttribute(AllowAutomaticSourceSwitchWhenSourceUnsupported, handler);
            }

            // No matter what has changed, the source has to be valid for the device.
            UpdateSourceAttribute(AllowAutomaticSourceSwitchWhenSourceUnsupported, handler);

            // Source validation above still runs for a missing device, but the driver is never
            // configured for it.
            if (DevicePresence == DevicePresence.NotPresent)
            {
                return;
            }

            string alias = Alias.CurrentValue;
            bool enabled = Enabled.CurrentValue;
            string source = Source.CurrentValue;

            // Because editing output channels will change the source using the output helpers, the source attribute change for output channels
            // cannot trigger a need to update the pinout helper each time that it is used. We need to use self-logic here to update as necessary.
            // In the writer, we know source is always a valid output port, and thus always valid in the pinout helpers.
            UpdatePinoutHelpSourceForChannelSource(source);

            // Nothing is configured here for the line state. The writer sends states later, when
            // the instrument runs.
            driverOperations.ConfigureWrite(
                alias,
                enabled,
                source,
                updateInformation);
        }

        /// <inherit />
        protected override IViewModelAttribute CreateStateViewModelAttribute(
            IInstrument instrument,
            IGroupViewModelAttribute parent)
        {
            // Writer channels get an editable toggle, while reader channels get a read-only
            // indicator.
            return State.CreateBooleanViewModelAttribute(instrument,
                parent,
                Resources.Strings.State,
                BooleanControlType.ToggleButton);
        }

        /// <inherit />
        protected override void ExchangeHardwareChannelConfiguration(IConfigurationLexicon lexicon, JContainer container, bool export)
        {
            // This cast assumes the lexicon came from the writer instrument's
            // CreateConfigurationLexicon. Any other lexicon type throws InvalidCastException.
            var configLexicon = (ConfigurationLexicon)lexicon;
            lexicon.ExchangeConfiguration(container, configLexicon.Direction, Direction, export);
            // State is exchanged only for writers, so a writer configuration carries the line
            // level to drive, and a reader configuration does not.
            lexicon.ExchangeConfiguration(container, configLexicon.State, State, export);
        }

        /// <inherit />
        protected override System.Collections.Generic.IEnumerable<IViewModelAttribute> CreateConfigurationGroupViewModelAttributes(
            IInstrument instrument,
            IGroupViewModelAttribute parent)
        {
            // Create the state configuration attribute at the default location for write mode
            // This method is an iterator, so the attribute is created only when the caller
            // enumerates the result.
            yield return State.CreateEnumViewModelAttribute(instrument,
                parent,
                Resources.Strings.State,
                EnumControlType.YesNoRadioButtonGroup);
        }
    }
}
