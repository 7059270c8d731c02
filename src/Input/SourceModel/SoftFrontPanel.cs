using System.ComponentModel.Composition;
using NationalInstruments.InstrumentFramework.Document.SourceModel;
using NationalInstruments.SoftFrontPanel.Design;

namespace NationalInstruments.InstrumentFramework.Digital.Input.SourceModel
{
    /// <summary>
    /// Provides a SoftFrontPanel object for a Digital Reader session.
    /// </summary>
    [Export(typeof(ISoftFrontPanel))]
    public sealed class SoftFrontPanel : BaseSoftFrontPanel
    {
        /// <summary>
        /// The identifier must match the reader factory's export name.
        /// </summary>
        public SoftFrontPanel() : base(InstrumentFactory.UnlocalizedInstrumentName)
        {
        }
    }
}
