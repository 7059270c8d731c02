using System.Collections.Generic;
using System.Linq;

using NationalInstruments.Composition;
using NationalInstruments.SystemDesigner.Document;
using System.Windows;
using System.ComponentModel.Composition;
using NationalInstruments.InstrumentFramework.Digital.Input.Internal;
using NationalInstruments.InstrumentFramework.Digital.Resources;
using NationalInstruments.SystemDesigner.DemoManager.SIM;

namespace NationalInstruments.InstrumentFramework.Digital.Internal
{
    /// <summary>
    /// Base class for the instrument view model shared between both Input and Output Digital sample applications.
    /// </summary>
    internal abstract class InstrumentViewModel : BaseInstrumentViewModel
    {
        private bool canCapture;

        /// <summary>
        /// Initializes a new instance of the <see cref="InstrumentViewModel"/> class.
        /// </summary>
        /// <param name="instrument">The instrument view model.</param>
        /// <param name="host">The host for composing parts.</param>
        protected InstrumentViewModel(IInstrument instrument, ICompositionHost host)
            : base(instrument, host)
        {
        }

        /// <summary>
        /// Gets the captured data.
        /// </summary>
        public override IEnumerable<IData> CaptureData
        {
            get
            {
                // Disabled channels and output channels are left out; each item pairs the line
                // state with its name.
                return Instrument.Memento.Channels
                    .Where(channel => channel.Enabled.CurrentValue)
                    .OfType<InputChannel>() // Only include input channels.
                    .Select(channel => new Data(channel.State.CurrentValue, channel.Name.CurrentValue));
            }
        }

        /// <summary>
        /// Gets whether an enabled channel is supported or not.
        /// </summary>
        public override bool CanCapture
        {
            // Cached value refreshed only in OnChangeAttributes, so it is false until the first
            // attribute change.
            get { return canCapture; }
        }

        /// <inheritdoc/>
        public override IInstrumentView CreateVisualizationView()
        {
            return null;
        }

        /// <summary>
        /// Performs processing after instrument attributes have changed.
        /// </summary>
        /// <param name="instrument">The instrument whose attribute value(s) changed.</param>
        /// <param name="attributes">The attribute determining which properties changed.</param>
        public override void OnChangeAttributes(IInstrument instrument, IReadOnlyCollection<IAttribute> attributes)
        {
            base.OnChangeAttributes(instrument, attributes);

            // Capture is possible only while at least one enabled input channel exists.
            canCapture = Instrument.Memento.Channels.Where(channel => channel.Enabled.CurrentValue)
                    .OfType<InputChannel>()
                    .Any();
        }

        /// <summary>
        /// Gets the attributes that can cause a layout change in the UI Panel.
        /// </summary>
        /// <returns>Attributes that cause a layout change of the UI panel.</returns>
        protected override IEnumerable<IAttribute> GetAttributesCausingLayoutChange()
        {
            // No instrument-level attribute changes layout; channel layout changes come from the
            // channels.
            return Enumerable.Empty<IAttribute>();
        }
    }
}
