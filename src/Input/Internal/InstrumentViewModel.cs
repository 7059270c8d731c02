using NationalInstruments.Composition;

namespace NationalInstruments.InstrumentFramework.Digital.Input.Internal
{
    /// <summary>
    /// View model of the digital input sample.
    /// </summary>
    internal sealed class InstrumentViewModel : Digital.Internal.InstrumentViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InstrumentViewModel"/>.
        /// </summary>
        /// <param name="instrument">The sample instrument.</param>
        /// <param name="host">The composition host.</param>
        public InstrumentViewModel(IInstrument instrument, ICompositionHost host)
            : base(instrument, host)
        {
        }

        /// <inheritdoc/>
        public override bool SupportsCapture
        {
            // Input lines always report a state worth capturing, so capture is allowed whenever
            // this view model is used.
            get { return true; }
        }
    }
}
