/*
 * Supplies the reader's version of the shared digital memento. It names itself with the
 * DigitalInput resource, labels its channels as Input, and adds no document-level configuration
 * attributes. It creates InputChannel objects either from hardware parameters or by copying an
 * existing channel. Adding or removing channels triggers a device-presence refresh from the
 * supplied device list.
 */
using System.Collections.Generic;
using System.Linq;

namespace NationalInstruments.InstrumentFramework.Digital.Input.Internal
{
    /// <summary>
    /// Defines an Instrument memento for model lifetime tasks.
    /// </summary>
    internal sealed class InstrumentMemento : Digital.Internal.InstrumentMemento
    {
        /// <inherit />
        public InstrumentMemento(
            IDeviceManager deviceManager,
            IChannelQueueManager channelQueueManager,
            IDriverAttributeFactory driverAttributeFactory,
            INameValidator nameValidator,
            ICeipLogger logger)
            : base(Resources.Strings.DigitalInput, deviceManager, channelQueueManager, driverAttributeFactory, nameValidator, logger)
        {
        }

        /// <inherit />
        public override string ChannelType => InstrumentFramework.Resources.Strings.Input;

        /// <inherit />
        public override void OnChannelsAdded(IEnumerable<IChannel> channelList, DeviceListInformation deviceListInformation)
        {
            // channelList is not used here. Only the device list information is passed on, the
            // same as in OnChannelsRemoved.
            UpdateDevicePresenceForChannels(deviceListInformation);
        }

        /// <inherit />
        public override void OnChannelsRemoved(IEnumerable<IChannel> channelList, DeviceListInformation deviceListInformation)
        {
            UpdateDevicePresenceForChannels(deviceListInformation);
        }

        /// <inherit />
        protected override IEnumerable<IViewModelAttribute> CreateMementoConfigurationPaneViewModelAttributesForDocument(IInstrument instrument)
        {
            // We have no extended channel information, so we will return an empty enumerable of view model attributes
            return Enumerable.Empty<IViewModelAttribute>();
        }

        /// <inherit />
        protected override Digital.Internal.Channel CreateNewChannel(HardwareChannelConstructorParameters<IDeviceCapabilities> parameters)
        {
            // Every channel this memento creates from hardware parameters is an InputChannel.
            return new InputChannel(parameters);
        }

        /// <inherit />
        protected override Digital.Internal.Channel CreateNewChannel(IChannel clone, IChannelCollection channelCollection)
        {
            // The cast requires clone to be an InputChannel. Any other channel type throws
            // InvalidCastException.
            return new InputChannel((InputChannel)clone, channelCollection);
        }
    }
}
