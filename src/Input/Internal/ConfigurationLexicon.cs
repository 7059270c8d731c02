namespace NationalInstruments.InstrumentFramework.Digital.Input.Internal
{
    /// <summary>
    /// Defines the configuration lexicon that is exported to UDDs for a Digital Reader Instrument.
    /// </summary>
    internal sealed class ConfigurationLexicon : Digital.ConfigurationLexicon
    {
        /// <summary>
        /// This category text is a fixed identifier in exported configuration, so it must stay
        /// unlocalized.
        /// </summary>
        private const string InstrumentCategoryKey = "Digital Input"; // NOT LOCALIZABLE

        /// <inheritdoc />
        public override string InstrumentCategory => InstrumentCategoryKey;
    }
}
