// Stand-in for the host application's instrument framework: the configuration lexicon, which exchanges
// an instrument's configuration as JSON.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace NationalInstruments.InstrumentFramework
{
    /// <summary>
    /// Adds a channel to an instrument whose configuration is imported.
    /// </summary>
    public interface IChannelQueueManager
    {
        IChannel AddChannel();
    }

    public interface IConfigurationLexicon
    {
        string InstrumentCategory { get; }

        string Channels { get; }

        /// <summary>
        /// Writes the attribute's value under the key on export; on import reads it back where the key is given.
        /// </summary>
        void ExchangeConfiguration(JContainer container, string key, IAttribute attribute, bool export);

        /// <summary>
        /// Exchanges an array of one object a channel under the key; an import adds the channels that the
        /// instrument lacks through the channel queue manager.
        /// </summary>
        void ExchangeConfiguration(JContainer container, string key, IReadOnlyList<IChannel> channels, bool export, IChannelQueueManager channelQueueManager);
    }

    public abstract class BaseConfigurationLexicon : IConfigurationLexicon
    {
        private const string ChannelsKey = "Channels";

        private static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings { Converters = { new StringEnumConverter() } });

        public abstract string InstrumentCategory { get; }

        public string Channels => ChannelsKey;

        public void ExchangeConfiguration(JContainer container, string key, IAttribute attribute, bool export)
        {
            if (export)
            {
                container[key] = JToken.FromObject(attribute.Value, Serializer);
            }
            else if (container[key] != null)
            {
                attribute.Value = container[key].ToObject(attribute.ValueType, Serializer);
            }
        }

        public void ExchangeConfiguration(JContainer container, string key, IReadOnlyList<IChannel> channels, bool export, IChannelQueueManager channelQueueManager)
        {
            if (export)
            {
                container[key] = new JArray(channels.Select(channel => ExchangeChannel(channel, new JObject(), true)));
                return;
            }

            var items = (JArray)container[key];
            for (var i = 0; i < items.Count; i++)
            {
                ExchangeChannel(i < channels.Count ? channels[i] : channelQueueManager.AddChannel(), (JObject)items[i], false);
            }
        }

        private JObject ExchangeChannel(IChannel channel, JObject item, bool export)
        {
            ((HardwareChannel)channel).ExchangeConfiguration(this, item, export);
            return item;
        }
    }
}
