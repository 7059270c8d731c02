using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace NationalInstruments.InstrumentFramework.Digital
{
    /// <summary>
    /// Defines the configuration lexicon that is exported to UDDs for both Digital Reader and Writer Instruments.
    /// </summary>
    public abstract class ConfigurationLexicon : BaseConfigurationLexicon
    {
        /// <summary>
        /// The key text is the JSON property name used to exchange a channel's line direction, so
        /// changing it breaks reading configurations written with the old name.
        /// </summary>
        private const string DirectionKey = "Direction";

        /// <inherit />
        public string Direction => DirectionKey;

        protected ConfigurationLexicon()
        {
        }
    }
}
