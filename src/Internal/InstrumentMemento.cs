using NationalInstruments.InstrumentFramework.Converters;
using NationalInstruments.InstrumentFramework.Digital.Resources;
using NationalInstruments.InstrumentFramework.Resources;
using NationalInstruments.SystemDesigner;
using NationalInstruments.SystemDesigner.Document;
using NationalInstruments.SystemDesigner.DemoManager.SIM;
using System.Collections.Generic;
using System.Linq;

using IDeviceCapabilities = NationalInstruments.InstrumentFramework.Digital.IDeviceCapabilities;

namespace NationalInstruments.InstrumentFramework.Digital.Internal
{
    /// <summary>
    /// Common InstrumentMemento for <see cref="Instrument"/>.
    /// </summary>
    internal abstract class InstrumentMemento : BaseInstrumentMemento
    {
        /// <summary>
        /// Not localized so channel names stay stable across UI languages; the localized form is
        /// used only for the alias.
        /// </summary>
        private const string UnlocalizedChannelNameFormat = "Line {0}";

        private readonly CompositeDeviceCapabilities compositeDeviceCapabilities;

        /// <summary>
        /// Initializes a new instance of the <see cref="InstrumentMemento"/>.
        /// As this class is internal, constructor parameter validation isn't done; however, if this class were public,
        /// each argument would be checked for <see langword="null"/> before being assigned to the object.
        /// </summary>
        /// <param name="name">The unique name.</param>
        /// <param name="deviceManager">The device manager.</param>
        /// <param name="channelQueueManager">The ChannelQueueManager.</param>
        /// <param name="driverAttributeFactory">The driver instrument attribute factory.</param>
        /// <param name="nameValidator">The identifier validator.</param>
        /// <param name="logger">The ceip logger.</param>
        protected InstrumentMemento(
            string name,
            IDeviceManager deviceManager,
            IChannelQueueManager channelQueueManager,
            IDriverAttributeFactory driverAttributeFactory,
            INameValidator nameValidator,
            ICeipLogger logger)
            :
            base(
                name,
                MonitorMode.Disabled,
                channelQueueManager,
                new EmptyDisplaySettings(),
                driverAttributeFactory,
                nameValidator,
                logger)
        {
            compositeDeviceCapabilities = new CompositeDeviceCapabilities(deviceManager);
        }

        /// <inheritdoc/>
        public override int PreferredNumberOfChannels
        {
            // int.MaxValue sets no practical limit on preferred channel count.
            get { return int.MaxValue; }
        }

        /// <inheritdoc/>
        public override bool CanAddChannel
        {
            get
            {
                // A channel can be added only while at least one source is available on a
                // connected device.
                if (compositeDeviceCapabilities.Sources.Any())
                {
                    return true;
                }

                return false;
            }
        }

        /// <inheritdoc/>
        public override bool CanRemoveChannel
        {
            get { return true; }
        }

        /// <inheritdoc/>
        public override bool CanEnableDisableChannel
        {
            get { return true; }
        }

        /// <inheritdoc/>
        protected override IDeviceDiscoveryNotificationFilter FilterForDeviceEvents
        {
            get
            {
                return new DeviceDiscoveryNotificationFilter(
                    devicesInvolvedInDiscoveryEvent =>
                    {
                        // Every discovery event passes the filter; only the update behavior
                        // depends on which devices are involved.
                        return true;
                    },
                    devicesInvolvedInDiscoveryEvent =>
                    {
                        // Only have updates for channels that encounter devices.
                        if (IsDeviceNamePresentInChannelCollection(devicesInvolvedInDiscoveryEvent))
                        {
                            // Hardware values overwrite only channels whose device took part in
                            // the event; otherwise the model is pushed to hardware.
                            return UpdateBehavior.OverwriteFromHardware;
                        }

                        return UpdateBehavior.OverwriteFromModelToHardware;
                    });
            }
        }

        /// <summary>
        /// Gets the unlocalized channel name format.
        /// </summary>
        protected override string ChannelNameFormat
        {
            get { return UnlocalizedChannelNameFormat; }
        }

        /// <summary>
        /// Gets the channel alias format.
        /// </summary>
        protected override string ChannelAliasFormat
        {
            get { return Digital.Resources.Strings.LineTitleFormat; }
        }

        /// <summary>
        /// Gets the device discovery observers.
        /// </summary>
        protected override IEnumerable<IDeviceDiscoveryObserver> DeviceDiscoveryObservers
        {
            // Each hardware channel observes device discovery for itself.
            get { return HardwareChannels; }
        }

        /// <summary>
        /// Exchanges the configuration of the lexicon.
        /// </summary>
        /// <param name="lexicon">The lexicon.</param>
        /// <param name="container">The container.</param>
        /// <param name="export">Whether the memento is going to be exported.</param>
        protected override void ExchangeMementoConfiguration(
            IConfigurationLexicon lexicon,
            Newtonsoft.Json.Linq.JContainer container,
            bool export)
        {
            // The channel list is copied, so exchange works on a snapshot taken at this call.
            lexicon.ExchangeConfiguration(
                container,
                lexicon.Channels,
                Channels.Cast<Channel>().ToList(),
                export,
                ChannelQueueManager);
        }

        /// <inheritdoc />
        /// <remarks>
        /// This implementation returns an empty list of attributes, since the archetype does not require special
        /// attribute synchronization for its base <see cref="Instrument"/> memento.
        /// </remarks>
        protected override IEnumerable<IAttribute> CollectSynchronizedAttributes()
        {
            // Nothing at instrument level needs syncing; channel-level sync is in the channel
            // class.
            return Enumerable.Empty<IAttribute>();
        }

        /// <inheritdoc/>
        protected override IChannel CreateChannel(
            string name,
            string alias,
            int channelIndex,
            IChannelCollection channelCollection,
            IChannelSpecification specification)
        {
            // Every channel shares one composite capabilities object, so all see the same filtered
            // source list.
            var parameters = new HardwareChannelConstructorParameters<IDeviceCapabilities>(
                name,
                alias,
                specification.Source,
                channelIndex,
                channelCollection,
                NameValidator,
                specification.ProductIdentifier,
                specification.DeviceConnectionMode,
                specification.DevicePresence,
                compositeDeviceCapabilities,
                Logger);

            return CreateNewChannel(parameters);
        }

        protected abstract Channel CreateNewChannel(HardwareChannelConstructorParameters<IDeviceCapabilities> parameters);
        protected abstract Channel CreateNewChannel(IChannel clone, IChannelCollection channelCollection);

        /// <inheritdoc/>
        protected override void UpdateAttributeAccessInternal(bool initialize)
        {
        }
    }
}
