using System.ComponentModel.Composition;
using NationalInstruments.InstrumentFramework.Document.SourceModel;
using NationalInstruments.SoftFrontPanel.Design;

namespace NationalInstruments.InstrumentFramework.Digital.Output.SourceModel
{
    /// <summary>
    /// Provides a SoftFrontPanel object for a Digital Writer session.
    /// </summary>
    [Export(typeof(ISoftFrontPanel))]
    public sealed class SoftFrontPanel : BaseSoftFrontPanel
    {
        /// <summary>
        /// The identifier must match the writer factory's export name for the panel to pair with
        /// this instrument.
        /// </summary>
        public SoftFrontPanel() : base(InstrumentFactory.UnlocalizedInstrumentName)
        {
        }
    }
}
