/*
 * Supplies the writer's version of the shared digital memento. It names itself with the
 * DigitalWriter resource rather than DigitalOutput, and it labels its channels as Output. It
 * creates OutputChannel objects either from hardware parameters or by copying an existing channel.
 * Adding or removing channels refreshes device presence from the device list.
 */
using System.Collections.Generic;
using System.Linq;

namespace NationalInstruments.InstrumentFramework.Digital.Output.Internal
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
            : base(Resources.Strings.DigitalWriter, deviceManager, channelQueueManager, driverAttributeFactory, nameValidator, logger)
        {
        }

        /// <inherit />
        public override string ChannelType => InstrumentFramework.Resources.Strings.Output;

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
            // The writer adds no document-level attributes to the configuration pane.
            return Enumerable.Empty<IViewModelAttribute>();
        }

        /// <inherit />
        protected override Digital.Internal.Channel CreateNewChannel(HardwareChannelConstructorParameters<IDeviceCapabilities> parameters)
        {
            // Every channel this memento creates from hardware parameters is an OutputChannel.
            return new OutputChannel(parameters);
        }

        /// <inherit />
        protected override Digital.Internal.Channel CreateNewChannel(IChannel clone, IChannelCollection channelCollection)
        {
            // The cast requires clone to be an OutputChannel. Any other channel type throws
            // InvalidCastException.
            return new OutputChannel((OutputChannel)clone, channelCollection);
        }
    }
}
