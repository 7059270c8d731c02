using NationalInstruments.InstrumentFramework.Converters;
using NationalInstruments.InstrumentFramework.Document;
using NationalInstruments.InstrumentFramework.Resources;
using NationalInstruments.SystemDesigner;
using NationalInstruments.SystemDesigner.Document;
using Newtonsoft.Json.Linq;
using System.ComponentModel.Composition;
using System.Linq;

namespace NationalInstruments.InstrumentFramework.Digital.Input.Internal
{
    /// <summary>
    /// Operations for common code in other InstrumentOperations classes in the model layer.
    /// </summary>
    internal sealed class InstrumentOperations : Digital.Internal.InstrumentOperations
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InstrumentOperations"/>.
        /// </summary>
        /// <param name="driverFactory">Not used, present only to match the base constructor.</param>
        /// <param name="driverOperations">The driver operations used to read the line states.</param>
        /// <param name="notificationCollection">The instrument notification collection.</param>
        public InstrumentOperations(IDriverFactory driverFactory,
            IDriverOperations driverOperations,
            IInstrumentNotificationCollection notificationCollection)
            : base(driverFactory, driverOperations, notificationCollection)
        {
        }

        /// <inheritdoc/>
        public override void Execute(Digital.Internal.InstrumentMemento instrumentMemento)
        {
            // The input instrument's only execute step is reading every line's state from the
            // driver.
            Read(instrumentMemento);
        }

        private void Read(Digital.Internal.InstrumentMemento instrumentMemento)
        {
            string[] names;
            bool[] states;

            // The driver call runs outside the lock so a slow hardware read does not hold the
            // memento while other code waits on it.
            DriverOperations.Read(out names, out states);

            // Channel states are written under the memento lock so a reader of the channel
            // collection never sees a half-applied set of states.
            lock (instrumentMemento)
            {
                var channels = instrumentMemento.Channels;
                // The two arrays are assumed to be the same length; a states array shorter than
                // names throws IndexOutOfRangeException.
                for (var i = 0; i != names.Length; ++i)
                {
                    // Each reported name must match exactly one channel alias; First throws
                    // InvalidOperationException if no channel carries that alias, and only the
                    // first match is updated if aliases repeat.
                    var name = names[i];
                    var state = states[i];
                    ((Digital.Internal.Channel)channels.First(c => c.Alias.CurrentValue == name)).UpdateState(state);
                }
            }
        }
    }
}
