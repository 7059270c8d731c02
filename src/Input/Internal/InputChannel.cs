using Resources = NationalInstruments.InstrumentFramework.Digital.Resources;
using Newtonsoft.Json.Linq;

namespace NationalInstruments.InstrumentFramework.Digital.Input.Internal
{
    /// <summary>
    /// Provides a model object to manage state of digital input channels.
    /// </summary>
    internal sealed class InputChannel : Digital.Internal.Channel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InputChannel"/> class.
        /// </summary>
        /// <param name="parameters">The parameters to use to construct the object</param>
        public InputChannel(HardwareChannelConstructorParameters<IDeviceCapabilities> parameters)
            : base(parameters)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InputChannel"/> class.
        /// </summary>
        /// <param name="clone">The object to copy to create this instance.</param>
        /// <param name="channelCollection">The parent <see cref="IChannelCollection" /> that contains this new instance.</param>
        public InputChannel(InputChannel clone, IChannelCollection channelCollection)
            : base(clone, channelCollection)
        {
        }

        /// <summary>
        /// Gets the line direction of the channel.
        /// </summary>
        protected override LineDirection LineDirectionValue => LineDirection.Read;

        /// <summary>
        /// Gets the behavior for the state controller mode. 
        /// </summary>
        /// <remarks>
        /// As a reader, the state controller mode is always read only with a monitor only value.
        /// </remarks>
        protected override AttributeAccessBehavior StateControllerModeAccess => AttributeAccessBehavior.AlwaysReadOnly;

        /// <summary>
        /// Gets the configuration group label that identifies the channel in the configuration pane.
        /// </summary>
        protected override string ConfigurationGroupLabel => Resources.Strings.Input;

        /// <inherit />
        public override void Query(IDriverOperations driverOperations)
        {
            // A missing device is skipped so the stored values are left unchanged.
            if (DevicePresence == DevicePresence.NotPresent)
            {
                // The device is not present, do not attempt to update.
                return;
            }

            string alias = Alias.CurrentValue;
            driverOperations.QueryRead(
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
            return new InputChannel(this, channelCollection);
        }

        /// <summary>
        /// Configures the internal driver for a digital input channel.
        /// </summary>
        /// <param name="driverOperations">The driver operations used to operate on the driver.</param>
        /// <param name="handler">The device changed notification handler. This may be null.</param>
        /// <param name="updateInformation">The nature of the update that is being performed.</param>
        protected override void ConfigureChannel(IDriverOperations driverOperations, SourceSearchNotificationHandler handler, IUpdateInformation updateInformation)
        {
            // Device presence is looked up again only when the source changed.
            if (Source.CurrentValue != PreviousSource.CurrentValue)
            {
                var deviceInformation = driverOperations.DeviceManager.GetDeviceInformationForSource(Source.CurrentValue);
                UpdateDevicePresence(deviceInformation.DevicePresence);
            }

            // No matter what has changed, the source has to be valid for the device.
            UpdateSourceAttribute(AllowAutomaticSourceSwitchWhenSourceUnsupported, handler);

            // The source is validated even for a missing device, but the driver is configured only
            // for a device that is present.
            if (DevicePresence == DevicePresence.NotPresent)
            {
                return;
            }

            string alias = Alias.CurrentValue;
            bool enabled = Enabled.CurrentValue;
            string source = Source.CurrentValue;

            // Because editing input channels will change the source using the input helpers, the source attribute change for input channels
            // cannot trigger a need to update the pinout helper each time that it is used. We need to use self-logic here to update as necessary.
            // In the reader, we know source is always a valid input port, and thus always valid in the pinout helpers.
            UpdatePinoutHelpSourceForChannelSource(source);

            driverOperations.ConfigureRead(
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
            // The state is read-only for readers and refreshes live from the hardware.
            var stateViewModelAttribute = State.CreateReadOnlyBooleanViewModelAttribute(instrument,
                parent,
                Resources.Strings.State);

            stateViewModelAttribute.LiveUpdate = true;

            return stateViewModelAttribute;
        }

        /// <inherit />
        protected override void ExchangeHardwareChannelConfiguration(IConfigurationLexicon lexicon, JContainer container, bool export)
        {
            // This cast assumes the reader's own lexicon and throws InvalidCastException for any
            // other type.
            var configLexicon = (ConfigurationLexicon)lexicon;
            // Readers exchange only the direction. The line state is not stored in the
            // configuration.
            lexicon.ExchangeConfiguration(container, configLexicon.Direction, Direction, export);
        }

        /// <inherit />
        protected override System.Collections.Generic.IEnumerable<IViewModelAttribute> CreateConfigurationGroupViewModelAttributes(
            IInstrument instrument,
            IGroupViewModelAttribute parent)
        {
            // This method is an iterator, so the attribute is built only when the result is
            // enumerated.
            var stateViewModelAttribute = State.CreateReadOnlyEnumViewModelAttribute(
                instrument,
                parent,
                Resources.Strings.State);

            // The State attribute is required for the channel UDD display model, but is hidden in the configuration pane.
            // It still live updates, which keeps the attribute value current for the UI display panes and model.
            stateViewModelAttribute.ShowInConfigurationPane = false;
            stateViewModelAttribute.LiveUpdate = true;

            yield return stateViewModelAttribute;
        }
    }
}
