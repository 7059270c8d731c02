/*
 * Checks the plug-in's two factories and how Host.Load pairs up its exports. The theory runs once
 * per factory, with the name, description, memento name and category that factory must report. It
 * checks by namespace that the memento and the non-public Operations object both come from the
 * factory's own Internal namespace. The second test checks that Load finds exactly the reader and
 * the writer, keyed by their unlocalized names, each with all of its parts.
 */
using System;
using System.Linq;
using System.Reflection;
using Example;
using NationalInstruments.InstrumentFramework;
using Xunit;
using Input = NationalInstruments.InstrumentFramework.Digital.Input;
using Output = NationalInstruments.InstrumentFramework.Digital.Output;

namespace Digital.Tests
{
    public class LoadTests
    {
        [Theory]
        [InlineData(typeof(Input.InstrumentFactory), "Digital Input", "Digital reader instrument", "Digital Input", "Digital Input")]
        [InlineData(typeof(Output.InstrumentFactory), "Digital Output", "Digital writer instrument", "Digital Writer", "Digital Output")]
        public void FactoryCreatesAnInstrumentOfThePlugInsOwnParts(Type factoryType, string name, string description, string mementoName, string category)
        {
            // Activator.CreateInstance(Type) needs a public parameterless constructor, so each
            // factory type must have one.
            var factory = (IInstrumentFactory)Activator.CreateInstance(factoryType);
            var instrument = Simulation.Create(factory, Simulation.Devices("SimDev1"), out _);

            Assert.Equal(name, factory.Name);
            Assert.Equal(description, factory.Description);
            var internalNamespace = factoryType.Namespace + ".Internal";
            Assert.Equal(internalNamespace, instrument.Memento.GetType().Namespace);
            Assert.Equal(mementoName, instrument.Memento.Name);
            // Operations is a non-public instance property, so it is reached through reflection.
            // If it is renamed, GetProperty returns null and the test fails with a
            // NullReferenceException.
            var operations = instrument.GetType().GetProperty("Operations", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(instrument);
            Assert.Equal(internalNamespace, operations.GetType().Namespace);
            Assert.Equal(category, (string)instrument.ExportConfiguration()["InstrumentCategory"]);
        }

        [Fact]
        public void ExportsPairUpByInstrumentName()
        {
            var instruments = Host.Load(typeof(Input.InstrumentFactory).Assembly);

            // The keys are sorted before comparing, so the order in which Load returns them does
            // not matter; the expected array must list the input name first.
            Assert.Equal(
                new[] { Input.InstrumentFactory.UnlocalizedInstrumentName, Output.InstrumentFactory.UnlocalizedInstrumentName },
                instruments.Keys.OrderBy(name => name));
            Assert.All(instruments.Values, parts =>
            {
                Assert.NotNull(parts.Factory);
                Assert.Equal(parts.Name, parts.DocumentType.Name);
                Assert.Equal(parts.Name, parts.SoftFrontPanel.InstrumentName);
                // Each instrument's parts must hold exactly two envoy factories.
                Assert.Equal(2, parts.EnvoyFactories.Count);
            });
        }
    }
}
