using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace NationalInstruments.InstrumentFramework.Digital.Output
{
    /// <summary>
    /// Defines the configuration lexicon that is exported to UDDs for the Digital Writer Instrument.
    /// </summary>
    public sealed class ConfigurationLexicon : Digital.ConfigurationLexicon
    {
        /// <summary>
        /// This category text is a fixed identifier in exported configuration rather than display
        /// text, so it must stay unlocalized.
        /// </summary>
        private const string InstrumentCategoryKey = "Digital Output"; // NOT LOCALIZABLE
        private const string StateKey = "State";

        /// <inherit />
        public override string InstrumentCategory => InstrumentCategoryKey;

        /// <inherit />
        public string State => StateKey;

        /// <summary>
        /// Gets the state value of a channel from its configuration JSON.
        /// </summary>
        /// <param name="channelJsonToken">The JSON token of the channel in the configuration.</param>
        /// <returns>Returns the channel state, or false if no state is set.</returns>
        public bool GetStateValue(JToken channelJsonToken)
        {
            // Indexing a JObject by a missing key returns null instead of throwing, which is what
            // lets a channel without a State entry fall through to the default.
            var stateToken = channelJsonToken[State];
            if (stateToken == null)
            {
                // A channel exported without a State entry is treated as driving its line low.
                return false;
            }

            // This conversion throws if the token cannot be read as a boolean, so a malformed
            // State value fails instead of defaulting.
            return stateToken.ToObject<bool>();
        }
    }
}
