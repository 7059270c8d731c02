/*
 * Turns the shared digital instrument into a writer by answering the base class's factory methods
 * with writer-specific parts. Its view model reports that capture is unsupported. Its operations
 * turn each Execute into a single driver Write of the enabled channels' states. Recording, capture
 * and configuration-file export are all off, and startup is RequiresRestart instead of the
 * reader's DoNotStart.
 */
using NationalInstruments.Composition;
using Resources = NationalInstruments.InstrumentFramework.Digital.Resources;

namespace NationalInstruments.InstrumentFramework.Digital.Output.Internal
{
    /// <summary>
    /// Defines the Instrument that uses a writer API to perform functions, and updates properties for future use.
    /// </summary>
    internal sealed class Instrument : Digital.Internal.Instrument
    {
        /// <inherit />
        public Instrument(InstrumentConstructorParameters parameters) : base(parameters)
        {
        }

        /// <inherit />
        public override bool SupportsRecording => false;

        /// <inherit />
        public override bool CanRecord => false;

        /// <inherit />
        public override bool CanCapture => false;

        /// <inherit />
        public override StartupBehavior StartupBehavior => StartupBehavior.RequiresRestart;

        /// <inherit />
        public override bool SupportsExportConfigurationFile => false;

        /// <inherit />
        public override IInstrumentViewModel CreateInstrumentViewModel(ICompositionHost host)
        {
            // This writer view model overrides SupportsCapture to false, which matches CanCapture
            // above.
            return new InstrumentViewModel(this, host);
        }

        /// <inherit />
        protected override IRunModeInformation CreateRunModeInformation()
        {
            return new RunModeInformation();
        }

        /// <inherit />
        protected override Digital.Internal.InstrumentMemento CreateInstrumentMemento(IDeviceManager deviceManager, IChannelQueueManager channelQueueManager, IDriverAttributeFactory driverAttributeFactory)
        {
            // A new name validator is created from DriverFactory for each memento, and the base
            // class Logger is passed along with it.
            return new InstrumentMemento(deviceManager, channelQueueManager, driverAttributeFactory, DriverFactory.CreateNameValidator(), Logger);
        }
        
        /// <inherit />
        protected override IInstrumentOperations<Digital.Internal.InstrumentMemento, IDriverOperations> CreateInstrumentOperations(IDriverFactory driverFactory, IDriverOperations driverOperations, IInstrumentNotificationCollection notificationCollection)
        {
            // The writer's operations override Execute so that it collects the state of each
            // enabled channel and writes them all in one driver call.
            return new InstrumentOperations(driverFactory, driverOperations, notificationCollection);
        }

        /// <inherit />
        protected override IConfigurationLexicon CreateConfigurationLexicon()
        {
            // This lexicon adds a State key to the shared Direction key. OutputChannel exchanges
            // both keys, and GetStateValue reads State as false when it is absent.
            return new ConfigurationLexicon();
        }

        /// <inherit />
        protected override string GetDefaultFunctionForDevice(InstrumentFramework.IDeviceCapabilities deviceCapabilities)
        {
            // The device capabilities are not read, so every device gets an empty default
            // function.
            return string.Empty;
        }

        /// <inherit />
        protected override IDeviceInformation GetDefaultDevice(IDeviceManager deviceManager)
        {
            // No default device is offered, whatever the device manager holds.
            return null;
        }
    }
}
