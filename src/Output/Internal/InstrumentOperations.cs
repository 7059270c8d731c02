/*
 * Performs the writer's run step. Execute copies the alias and state of each enabled channel out
 * of the memento while holding its lock, then sends them to the driver in one Write call.
 */
using System.Linq;
using Resources = NationalInstruments.InstrumentFramework.Digital.Resources;

namespace NationalInstruments.InstrumentFramework.Digital.Output.Internal
{
    /// <summary>
    /// Provides main instrument task functionality such as configure, run, and change state.
    /// </summary>
    internal sealed class InstrumentOperations : Digital.Internal.InstrumentOperations
    {
        /// <inherit />
        public InstrumentOperations(IDriverFactory driverFactory, IDriverOperations driverOperations, IInstrumentNotificationCollection notificationCollection)
            : base(driverFactory, driverOperations, notificationCollection)
        {
        }

        /// <inherit />
        public override void Execute(Digital.Internal.InstrumentMemento instrumentMemento)
        {
            Write(instrumentMemento);
        }
        
        /// <summary>
        /// The values are copied while the lock is held, and the driver call is made after it is
        /// released, so the lock is never held during the write.
        /// </summary>
        private void Write(Digital.Internal.InstrumentMemento instrumentMemento)
        {
            string[] aliases;
            bool[] states;
            // The copy stays consistent only if other code that changes the channels locks the
            // same memento object.
            lock (instrumentMemento)
            {
                // Example: channels A (enabled, on), B (disabled) and C (enabled, off) give
                // aliases [A, C] and states [true, false]. Cast throws if a channel is not a
                // Digital.Internal.Channel.
                var enabledChannels = instrumentMemento.Channels.Where(item => item.Enabled.CurrentValue).Cast<Digital.Internal.Channel>().ToList();
                int numChannels = enabledChannels.Count;
                aliases = new string[numChannels];
                states = new bool[numChannels];
                for (int i = 0; i != numChannels; ++i)
                {
                    aliases[i] = enabledChannels[i].Alias.CurrentValue;
                    states[i] = enabledChannels[i].State.CurrentValue;
                }
            }

            // aliases[i] pairs with states[i]. If no channels are enabled, both arrays are empty
            // and Write is still called.
            DriverOperations.Write(aliases, states);
        }
    }
}
