/*
 * Checks that a writer's task file opens into a new instrument with the same lines and states, and
 * that a reader exports no State per line. It also checks how the writer's lexicon reads a line's
 * State token. The save test goes through Host and uses the parts that Load found under the
 * writer's name.
 */
using System;
using System.IO;
using System.Linq;
using Example;
using NationalInstruments.InstrumentFramework;
using Newtonsoft.Json.Linq;
using SimulatedDevices;
using Xunit;
using Input = NationalInstruments.InstrumentFramework.Digital.Input;
using Output = NationalInstruments.InstrumentFramework.Digital.Output;

namespace Digital.Tests
{
    public class ExchangeTests
    {
        [Fact]
        public void SavedTaskOpensIntoANewInstrumentWithTheSameLines()
        {
            var devices = Simulation.Devices("SimDev1");
            var instruments = Host.Load(typeof(Output.InstrumentFactory).Assembly);
            var writerParts = instruments[Output.InstrumentFactory.UnlocalizedInstrumentName];
            var writer = Host.New(writerParts, new SimulatedDriverFactory(devices), devices);
            writer.AddChannels();
            ((HardwareChannel)writer.AddChannels()[0]).Source.CurrentValue = "SimDev1/port0/line5";
            Simulation.State(writer, 1).Value = true;
            // A fresh name in the temp folder keeps runs apart. The file is deleted right after
            // opening, because only the opened instrument is compared.
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".task");

            Host.Save(writerParts, writer, path);
            var opened = Host.Open(instruments, path, new SimulatedDriverFactory(devices), devices);
            File.Delete(path);

            // Describe compares the name, alias, source and enabled flag of each line in channel
            // order. States are not part of that string, so they are compared on the next line.
            Assert.Equal(Describe(writer), Describe(opened));
            Assert.Equal(new object[] { false, true }, new[] { 0, 1 }.Select(i => Simulation.State(opened, i).Value));

            var reader = Simulation.Create(new Input.InstrumentFactory(), devices, out _);
            reader.AddChannels();
            var readerLine = (JObject)reader.ExportConfiguration()["Channels"][0];
            Assert.Equal("Read", (string)readerLine["Direction"]);
            // A reader line's export has Direction "Read" and no State key at all, rather than a
            // false one.
            Assert.Null(readerLine["State"]);
        }

        [Fact]
        public void StateValueIsReadFromAChannelToken()
        {
            var lexicon = new Output.ConfigurationLexicon();

            Assert.True(lexicon.GetStateValue(JObject.Parse("{ \"State\": true }")));
            Assert.False(lexicon.GetStateValue(JObject.Parse("{ \"State\": false }")));
            // A token without State gives false instead of throwing, while a State that is not a
            // boolean throws.
            Assert.False(lexicon.GetStateValue(JObject.Parse("{ \"Name\": \"Line 0\" }")));
            Assert.ThrowsAny<Exception>(() => lexicon.GetStateValue(JObject.Parse("{ \"State\": \"high\" }")));
        }

        /// <summary>
        /// Joins the four settings of every hardware line with bars, one string per line, so two
        /// instruments can be compared as plain string arrays.
        /// </summary>
        private static string[] Describe(IInstrument instrument)
        {
            return instrument.Memento.HardwareChannels
                .Select(line => $"{line.Name.CurrentValue}|{line.Alias.CurrentValue}|{line.Source.CurrentValue}|{line.Enabled.CurrentValue}")
                .ToArray();
        }
    }
}
