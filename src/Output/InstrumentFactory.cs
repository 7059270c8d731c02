/*
 * Registers the digital writer with the instrument framework under UnlocalizedInstrumentName and
 * describes it to the host. It supplies the localized name and descriptions, nine-grid icons
 * rendered at fixed pixel sizes, output channels only, channel expansion and usage logging turned
 * on, and no panel presentations. CreateInstrument passes the framework's constructor parameters
 * to the internal writer Instrument.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using NationalInstruments.Core;
using NationalInstruments.InstrumentFramework.Digital.Output.Internal;
using Resources = NationalInstruments.InstrumentFramework.Digital.Resources;

namespace NationalInstruments.InstrumentFramework.Digital.Output
{
    /// <summary>
    /// Provides an instance of the Digital Writer session.
    /// </summary>
    [ExportInstrumentFactory(UnlocalizedInstrumentName)]
    public sealed class InstrumentFactory : IInstrumentFactory
    {
        /// <summary>
        /// This key ties the factory export to the writer's soft front panel, document type,
        /// initialize envoy factory and project item factory. Changing it moves all of those
        /// bindings at once. It differs from the reader's key, which ends in DigitalInput.
        /// </summary>
        public const string UnlocalizedInstrumentName = "NationalInstruments.InstrumentFramework.DigitalOutput";
        /// <summary>
        /// Both Weight and the writer document type's documentRelativeImportance read this value.
        /// The reader uses 0.27.
        /// </summary>
        public const double RelativeImportance = 0.28d;

        /// <inherit />
        public string Name => Resources.Strings.DigitalOutput;

        /// <inherit />
        public string Description => Resources.Strings.DigitalWriterDescription;

        /// <inherit />
        public string SignalType => Resources.Strings.DigitalOutputDescription;

        /// <inherit />
        public ImageSource IconDropdown => RenderData.NineGridToImage(Resources.NineGridImages.output_dropdown_16x16, new Size(16, 16));

        /// <inherit />
        public ImageSource IconSmall => RenderData.NineGridToImage(Resources.NineGridImages.output_16x16, new Size(16, 16));

        /// <inherit />
        public ImageSource IconMedium => RenderData.NineGridToImage(Resources.NineGridImages.output_24x24, new Size(24, 24));

        /// <inherit />
        public ImageSource IconLarge => RenderData.NineGridToImage(Resources.NineGridImages.output_255x100, new Size(255, 100));

        /// <inherit />
        public bool HasInputChannels => false;

        /// <inherit />
        public bool HasOutputChannels => true;

        /// <inherit />
        public double Weight => RelativeImportance;

        /// <inherit />
        public IEnumerable<InstrumentPanelsPresentation> SupportedPanelsPresentations => Array.Empty<InstrumentPanelsPresentation>();

        /// <inherit />
        public bool SupportsChannelExpansion => true;

        /// <inherit />
        public bool EnableUsageLogger => true;

        /// <inherit />
        public IInstrument CreateInstrument(InstrumentConstructorParameters parameters)
        {
            // A new writer instrument is built on every call, and nothing is cached.
            return new Instrument(parameters);
        }
    }
}
