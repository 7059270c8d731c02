using NationalInstruments.Composition;

namespace NationalInstruments.InstrumentFramework.Digital.Output.Internal
{
    /// <summary>
    /// Defines the visual representation of an instrument and presents the user the <see cref="IChannel"/>, <see cref="IDriverAttribute"/> configuration options through the UI.
    /// </summary>
    internal sealed class InstrumentViewModel : Digital.Internal.InstrumentViewModel
    {
        /// <inherit />
        public InstrumentViewModel(IInstrument instrument, ICompositionHost host)
            : base(instrument, host)
        {
        }

        /// <inherit />
        public override bool SupportsCapture => false;
    }
}
