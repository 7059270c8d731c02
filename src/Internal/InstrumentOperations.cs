/*
 * Shared driver-facing operations for the digital instruments: poll at a fixed interval, query
 * channel state once validated, push configuration to the driver, and decide when configuration
 * must be cleared. UpdateConfiguration configures each channel, then latches its previous and
 * current source before resyncing PreviousSource, so the instrument's OnNotifyUpdateConfiguration
 * can later read and unlatch that change. Start and UpdateConfiguration both throw when any
 * channel is missing. Execute is left to derived classes, such as the input variant that reads
 * line states.
 */
using NationalInstruments.SystemDesigner;
using NationalInstruments.SystemDesigner.Document;
using NationalInstruments.SystemDesigner.DriverOperationsFramework;
using System.Collections.Generic;
using System.Linq;

namespace NationalInstruments.InstrumentFramework.Digital.Internal
{
    /// <summary>
    /// Operations for common code utilized in the instrument's <see cref="InstrumentOperationsFactory"/>.
    /// </summary>
    internal abstract class InstrumentOperations :
        BaseInstrumentOperations<InstrumentMemento, IDriverOperations>,
        IPollingInstrumentOperations<InstrumentMemento, IDriverOperations>,
        ITriggeredInstrumentOperations<InstrumentMemento, IDriverOperations>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InstrumentOperations"/> class.
        /// </summary>
        /// <param name="driverFactory">The driver factory.</param>
        /// <param name="driverOperations">The driver operations.</param>
        public InstrumentOperations(
            IDriverFactory driverFactory,
            IDriverOperations driverOperations,
            IInstrumentNotificationCollection notificationCollection)
            :
            base(driverFactory, driverOperations, notificationCollection)
        {
        }

        /// <inheritdoc/>
        public double GetPollInterval(InstrumentMemento instrumentMemento)
        {
            // Milliseconds; constant whatever the memento holds.
            return 100; // ms
        }

        /// <inheritdoc/>
        public override void QueryConfiguration(InstrumentMemento instrumentMemento)
        {
            // Before validation no channel is queried and the memento is left unchanged.
            if (!Validated)
            {
                return;
            }

            // Every channel must derive from Channel for this cast; each subclass's Query reads
            // its own state from the driver.
            foreach (var channel in instrumentMemento.Channels)
            {
                ((Channel)channel).Query(DriverOperations);
            }
        }

        /// <inheritdoc />
        public override void UpdateConfiguration(
            InstrumentMemento instrumentMemento,
            IUpdateInformation updateInformation)
        {
            foreach (Channel channel in instrumentMemento.Channels)
            {
                channel.Configure(DriverOperations, updateInformation);

                // Latch changes to the source in case the configuration is being updated off of the UI thread.
                channel.LatchSourceChange(channel.PreviousSource.CurrentValue, channel.Source.CurrentValue);
                // Must come after the latch: it copies the current source into PreviousSource, so
                // latching afterwards would record no change.
                channel.UpdatePreviousValues();
            }

            // Runs after every channel has been configured and latched.
            InstrumentMementoUtility.ThrowIfAnyChannelsAreMissing(instrumentMemento);
        }

        /// <inheritdoc/>
        public override void UpdateImmediateAttributes(
            InstrumentMemento instrumentMemento,
            IEnumerable<IAttribute> changedImmediateDriverAttributes)
        {
        }

        /// <inheritdoc />
        public override void Start(InstrumentMemento instrumentMemento)
        {
            InstrumentMementoUtility.ThrowIfAnyChannelsAreMissing(instrumentMemento);
            // The missing-channel check comes first, so the base start is not reached when a
            // channel is missing.
            base.Start(instrumentMemento);
        }

        /// <inheritdoc/>
        public void Cancel()
        {
            DriverOperations.Abort();
        }

        /// <inheritdoc/>
        public override bool ShouldClearConfiguration(IUpdateInformation updateInformation)
        {
            bool hasRemovedChannels = updateInformation.RemovedChannels.Any();
            // HasFlag is true whenever the OverwriteFromHardware bit is set, even combined with
            // other flags.
            bool hasUpdateBehaviorFlags = updateInformation.UpdateBehaviorFlags.HasFlag(UpdateBehavior.OverwriteFromHardware);
            // Example: an update removing one channel returns true; an update with no removed
            // channels and no OverwriteFromHardware bit returns false.
            return hasRemovedChannels || hasUpdateBehaviorFlags;
        }

        /// <inheritdoc/>
        public abstract void Execute(InstrumentMemento instrumentMemento);
    }
}
