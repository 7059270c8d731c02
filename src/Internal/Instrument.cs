using NationalInstruments.InstrumentFramework.Converters;
using NationalInstruments.InstrumentFramework.Document;
using NationalInstruments.InstrumentFramework.Digital.Resources;
using NationalInstruments.InstrumentFramework.Resources;
using NationalInstruments.SystemDesigner;
using NationalInstruments.SystemDesigner.Document;
using NationalInstruments.SystemDesigner.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NationalInstruments.InstrumentFramework.Digital.Internal
{
    /// <summary>
    /// Shared intstrument base class.
    /// </summary>
    internal abstract class Instrument : BaseInstrument<InstrumentMemento, IDriverOperations, IDeviceCapabilities>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Instrument"/> which is mostly a wrapper around the base
        /// class with no modification.
        /// </summary>
        /// <param name="parameters">
        /// Parameters used to construct the <see cref="Instrument"/>.
        /// </param>
        protected Instrument(InstrumentConstructorParameters parameters)
            : base(parameters)
        {
        }

        /// <inheritdoc/>
        public override bool SupportsMultipleChannels
        {
            get
            {
                return true;
            }
        }

        /// <inheritdoc/>
        public override bool ShowTargetSelector
        {
            get
            {
                // The target selector appears only while the feature toggle is on.
                return Features.UseSystemDesignerDesignDevicesInPanels.IsToggled;
            }
        }

        /// <inheritdoc/>
        public override ViewType SupportedViewTypes
        {
            get { return ViewType.Graph | ViewType.Table; }
        }

        /// <inheritdoc/>
        public override bool SupportsSavingRunState
        {
            // Run state is not saved with the document, so the instrument always opens stopped.
            get { return false; }
        }

        /// <inheritdoc/>
        public override UpdateBehavior HardwareChangeUpdateBehavior
        {
            // After a hardware change, hardware values overwrite the model.
            get { return UpdateBehavior.OverwriteFromHardware; }
        }

        /// <inheritdoc/>
        protected override bool RemoveDeviceListInformationOnlyIfNotReferenced
        {
            get { return true; }
        }

        /// <inheritdoc/>
        protected override int DefaultNumberOfChannelsToAdd
        {
            get
            {
                // Adding channels adds one line at a time.
                return 1;
            }
        }

        /// <summary>
        /// Returns an empty enumerable, since there are no additional attributes to consider when determining
        /// whether or not to persist an instrument's configuration.
        /// </summary>
        public override IEnumerable<IAttributeSourceManager> CreateAttributeSourceManagersForInstruments()
        {
            return Enumerable.Empty<IAttributeSourceManager>();
        }

        /// <inheritdoc/>
        public override void OnNotifyUpdateConfiguration()
        {
            // Latched sources are synchronized first so the device list updates below read current
            // source values.
            SynchronizeLatchedSourcesFromDriverToModel();

            foreach (var channel in Memento.HardwareChannels
                .Where(c => c.IsSourceChangeLatched()))
            {
                // Each latched source change updates the device list, then is unlatched so the
                // same change is not applied twice on the next notification.
                UpdateDeviceListForSourceChange(
                    channel.LatchedPreviousSource,
                    channel.LatchedCurrentSource);

                channel.UnlatchSourceChange();
            }

            // This runs last, so the device list is already updated when a missing channel throws.
            InstrumentMementoUtility.ThrowIfAnyChannelsAreMissing(Memento);
        }

        /// <summary>
        /// Gets a custom instrument error strategy..
        /// </summary>
        /// <param name="e">Exception to deal with.</param>
        /// <param name="errorStrategy">The instrument error strategy.</param>
        /// <returns></returns>
        protected override bool TryGetCustomInstrumentErrorStrategy(Exception e,
            out IInstrumentErrorStrategy errorStrategy)
        {
            errorStrategy = null;
            // Returning false means the base class always picks the error strategy.
            return false;
        }

        /// <summary>
        /// Gets the custom exception translator.
        /// </summary>
        /// <returns>The custom exception translator.</returns>
        protected override IExceptionTranslator GetCustomExceptionTranslator()
        {
            // Null means no custom translator, so base exception translation applies.
            return null;
        }
    }
}
