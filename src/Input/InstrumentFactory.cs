/*
 * Registers the digital reader with the instrument framework under UnlocalizedInstrumentName and
 * describes it to the host. It supplies the localized name and descriptions, nine-grid icons
 * rendered at fixed pixel sizes, input channels only, channel expansion and usage logging turned
 * on, and no panel presentations. CreateInstrument passes the framework's constructor parameters
 * to the internal reader Instrument, which builds the rest of the model.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using NationalInstruments.Core;
using NationalInstruments.InstrumentFramework.Digital.Input.Internal;
using Resources = NationalInstruments.InstrumentFramework.Digital.Resources;

namespace NationalInstruments.InstrumentFramework.Digital.Input
{
    /// <summary>
    /// Provides an instance of the Digital Reader session.
    /// </summary>
    [ExportInstrumentFactory(UnlocalizedInstrumentName)]
    public sealed class InstrumentFactory : IInstrumentFactory
    {
        /// <summary>
        /// This key ties the factory export to the reader's soft front panel, document type,
        /// initialize envoy factory and project item factory. Changing it here moves all of those
        /// bindings together. It differs from the writer's key, which ends in DigitalOutput.
        /// </summary>
        public const string UnlocalizedInstrumentName = "NationalInstruments.InstrumentFramework.DigitalInput";
        /// <summary>
        /// Both Weight and the document type's documentRelativeImportance read this value, so the
        /// two stay equal. The writer uses 0.28.
        /// </summary>
        public const double RelativeImportance = 0.27d;

        /// <inherit />
        public string Name => Resources.Strings.DigitalInput;

        /// <inherit />
        public string Description => Resources.Strings.DigitalReaderDescription;

        /// <inherit />
        public string SignalType => Resources.Strings.DigitalInputDescription;

        /// <inherit />
        public ImageSource IconDropdown => RenderData.NineGridToImage(Resources.NineGridImages.input_dropdown_16x16, new Size(16, 16));

        /// <inherit />
        public ImageSource IconSmall => RenderData.NineGridToImage(Resources.NineGridImages.input_16x16, new Size(16, 16));

        /// <inherit />
        public ImageSource IconMedium => RenderData.NineGridToImage(Resources.NineGridImages.input_24x24, new Size(24, 24));

        /// <inherit />
        public ImageSource IconLarge => RenderData.NineGridToImage(Resources.NineGridImages.input_255x100, new Size(255, 100));

        /// <inherit />
        public bool HasInputChannels => true;

        /// <inherit />
        public bool HasOutputChannels => false;

        /// <inherit />
        public double Weight => RelativeImportance;

        /// <summary>
        /// Gets the panels presentations supported by this instrument.
        /// </summary>
        public IEnumerable<InstrumentPanelsPresentation> SupportedPanelsPresentations => Array.Empty<InstrumentPanelsPresentation>();

        /// <inherit />
        public bool SupportsChannelExpansion => true;

        /// <inherit />
        public bool EnableUsageLogger => true;

        /// <inherit />
        public IInstrument CreateInstrument(InstrumentConstructorParameters parameters)
        {
            // A new instrument is built on every call, and nothing is cached here.
            return new Instrument(parameters);
        }
    }
}
