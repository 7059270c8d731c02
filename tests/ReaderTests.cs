/*
 * Checks a digital input instrument from adding lines through configuring, querying back, polling
 * and stopping. Lines are named "Line n" and get sources on port0 of the device in the order they
 * are added. UpdateConfiguration sends the lines to the simulated driver, QueryConfiguration reads
 * them back, and Poll copies device levels into each line's State. Errors are checked too: no
 * device to add lines on, lines whose device is gone, and a source the device does not offer.
 */
using System;
using System.Linq;
using NationalInstruments.InstrumentFramework;
using Xunit;
using Input = NationalInstruments.InstrumentFramework.Digital.Input;

namespace Digital.Tests
{
    public class ReaderTests
    {
        [Fact]
        public void ReaderConfiguresItsLinesAndReadsTheirStatesFromTheDevice()
        {
            var devices = Simulation.Devices("SimDev1");
            var reader = Simulation.Create(new Input.InstrumentFactory(), devices, out var driver);
            reader.AddChannels();
            reader.AddChannels();
            // The third line is disabled before the first configuration.
            reader.EnableChannel(reader.AddChannels()[0], false);

            reader.UpdateConfiguration();
            Assert.True(Simulation.QueryRead(driver, Simulation.Line(reader, 0), out var source));
            Assert.Equal("SimDev1/port0/line0", source);
            Assert.True(Simulation.QueryRead(driver, Simulation.Line(reader, 1), out source));
            Assert.Equal("SimDev1/port0/line1", source);
            // The driver reports the disabled third line as not enabled.
            Assert.False(Simulation.QueryRead(driver, Simulation.Line(reader, 2), out _));

            var levels = ((SimulatedDevices.SimulatedDevice)devices.Devices.Single()).Levels;
            levels["SimDev1/port0/line0"] = true;
            // line2 is high on the device, but its line is disabled, so its State stays false
            // after Poll.
            levels["SimDev1/port0/line2"] = true;
            reader.Poll();

            Assert.Equal(new object[] { true, false, false }, Enumerable.Range(0, 3).Select(i => Simulation.State(reader, i).Value));
            Assert.True(reader.ViewModel.CanCapture);
            Assert.Equal(
                new[] { "Line 0 True", "Line 1 False" },
                reader.ViewModel.CaptureData.Select(data => $"{data.Name} {data.Value}"));
        }

        [Fact]
        public void LinesAreAddedOnOfferedSourcesAndRemovedOrDisabledLinesFollowTheDriver()
        {
            // A reader on a manager with no devices refuses to add a line.
            Assert.Throws<InvalidOperationException>(() => Simulation.Create(new Input.InstrumentFactory(), Simulation.Devices(), out _).AddChannels());

            var reader = Simulation.Create(new Input.InstrumentFactory(), Simulation.Devices("SimDev1"), out var driver);
            var removed = reader.AddChannels()[0];
            var kept = (HardwareChannel)reader.AddChannels()[0];
            // Names and aliases count from 0 in the order the lines are added.
            Assert.Equal(new[] { "Line 0", "Line 1" }, new[] { removed, kept }.Select(line => line.Name.CurrentValue));
            Assert.Equal("Digital Input Line 1", kept.Alias.CurrentValue);
            reader.UpdateConfiguration();
            // After the removed line is configured away, the driver reports it as not enabled and
            // gives a null source.
            reader.RemoveChannel(removed);
            reader.UpdateConfiguration();
            Assert.False(Simulation.QueryRead(driver, removed, out var removedSource));
            Assert.Null(removedSource);
            Assert.True(Simulation.QueryRead(driver, kept, out _));

            // The driver now has the line disabled. QueryConfiguration takes Enabled back from the
            // driver as false, yet the source line5 set locally afterwards stays.
            reader.EnableChannel(kept, false);
            reader.UpdateConfiguration();
            kept.Source.CurrentValue = "SimDev1/port0/line5";
            reader.EnableChannel(kept, true);
            reader.QueryConfiguration();
            Assert.False(kept.Enabled.CurrentValue);
            Assert.Equal("SimDev1/port0/line5", kept.Source.CurrentValue);
        }

        [Fact]
        public void QueryDoesNothingBeforeTheFirstSuccessfulConfiguration()
        {
            var reader = Simulation.Create(new Input.InstrumentFactory(), Simulation.Devices("SimDev1"), out var driver);
            reader.AddChannels();
            var line = Simulation.Line(reader, 0);
            // Before any UpdateConfiguration, the query keeps the line's local source line0 even
            // though the driver holds line6.
            driver.ConfigureRead(line.Alias.CurrentValue, true, "SimDev1/port0/line6", null);

            reader.QueryConfiguration();
            Assert.Equal("SimDev1/port0/line0", line.Source.CurrentValue);

            reader.UpdateConfiguration();
            // The update has just written line0 to the driver again, so line6 is set once more
            // before querying.
            driver.ConfigureRead(line.Alias.CurrentValue, true, "SimDev1/port0/line6", null);
            reader.QueryConfiguration();
            Assert.Equal("SimDev1/port0/line6", line.Source.CurrentValue);
        }

        [Fact]
        public void ConfiguringReportsLinesOfMissingDevicesAndRefusesSourcesNotOffered()
        {
            var devices = Simulation.Devices("SimDev1", "SimDev2");
            var reader = Simulation.Create(new Input.InstrumentFactory(), devices, out var driver);
            reader.AddChannels();
            reader.AddChannels();
            Simulation.Line(reader, 1).Source.CurrentValue = "SimDev2/port0/line0";
            devices.Remove("SimDev1");

            var missing = Assert.Throws<InvalidOperationException>(() => reader.UpdateConfiguration());
            Assert.Contains("Line 0", missing.Message);
            Assert.DoesNotContain("Line 1", missing.Message);
            Assert.False(Simulation.QueryRead(driver, Simulation.Line(reader, 0), out var source));
            Assert.Null(source);
            Assert.True(Simulation.QueryRead(driver, Simulation.Line(reader, 1), out source));
            Assert.Equal("SimDev2/port0/line0", source);

            var present = Simulation.Create(new Input.InstrumentFactory(), Simulation.Devices("SimDev1"), out _);
            present.AddChannels();
            // line8 is not among the sources of an 8-line device, so configuring throws a
            // validation error.
            Simulation.Line(present, 0).Source.CurrentValue = "SimDev1/port0/line8";
            Assert.Throws<AttributeValidationException>(() => present.UpdateConfiguration());
        }

        [Fact]
        public void StoppingAbortsTheDriver()
        {
            var reader = Simulation.Create(new Input.InstrumentFactory(), Simulation.Devices("SimDev1"), out var driver);
            reader.AddChannels();
            reader.UpdateConfiguration();
            reader.Start();
            // Start alone does not abort the driver; only Stop does.
            Assert.False(driver.Aborted);

            reader.Stop();
            Assert.True(driver.Aborted);
        }
    }
}
