/*
 * Checks a digital output instrument. Only enabled lines drive their states onto the device while
 * it runs. The configuration written to the driver can be read back, and a source moved to another
 * device changes the device list and is validated against that device.
 */
using System.Linq;
using NationalInstruments.InstrumentFramework;
using SimulatedDevices;
using Xunit;
using Output = NationalInstruments.InstrumentFramework.Digital.Output;

namespace Digital.Tests
{
    public class WriterTests
    {
        [Fact]
        public void WriterDrivesTheStatesOfItsEnabledLines()
        {
            var device = new SimulatedDevice("SimDev1", 8);
            var writer = Simulation.Create(new Output.InstrumentFactory(), new SimulatedDeviceManager(device), out _);
            var lines = Enumerable.Range(0, 3).Select(_ => writer.AddChannels()[0]).ToList();
            writer.EnableChannel(lines[1], false);
            Simulation.State(writer, 0).Value = true;
            Simulation.State(writer, 1).Value = true;
            // line2 starts high on the device while its State is false.
            device.Levels["SimDev1/port0/line2"] = true;

            writer.UpdateConfiguration();
            writer.Start();
            writer.Poll();
            writer.Stop();

            Assert.Equal(
                new[] { true, false, false },
                Enumerable.Range(0, 3).Select(i => device.Levels[$"SimDev1/port0/line{i}"]));
        }

        [Fact]
        public void ConfigurationIsWrittenAndQueriedBack()
        {
            var writer = Simulation.Create(new Output.InstrumentFactory(), Simulation.Devices("SimDev1"), out var driver);
            var line = (HardwareChannel)writer.AddChannels()[0];
            writer.UpdateConfiguration();
            driver.QueryWrite(line.Alias.CurrentValue, out var enabled, out var source);
            Assert.True(enabled);
            Assert.Equal("SimDev1/port0/line0", source);

            // QueryConfiguration copies a source that was set directly on the driver into the
            // line.
            driver.ConfigureWrite(line.Alias.CurrentValue, true, "SimDev1/port0/line3", null);
            writer.QueryConfiguration();
            Assert.Equal("SimDev1/port0/line3", line.Source.CurrentValue);
        }

        [Fact]
        public void SourceMovedToAnotherDeviceIsValidatedAgain()
        {
            var writer = Simulation.Create(new Output.InstrumentFactory(), Simulation.Devices("SimDev1", "SimDev2"), out var driver);
            var line = (HardwareChannel)writer.AddChannels()[0];
            writer.UpdateConfiguration();
            // The device list holds only the devices that lines use, not every device present.
            Assert.Equal(new[] { "SimDev1" }, writer.DeviceList.DeviceNames);

            line.Source.CurrentValue = "SimDev2/port0/line4";
            writer.UpdateConfiguration();
            driver.QueryWrite(line.Alias.CurrentValue, out _, out var source);
            Assert.Equal("SimDev2/port0/line4", source);
            // After the move, SimDev1 drops out of the list.
            Assert.Equal(new[] { "SimDev2" }, writer.DeviceList.DeviceNames);

            // line8 is past the eight lines SimDev2 offers, so the update throws.
            line.Source.CurrentValue = "SimDev2/port0/line8";
            Assert.Throws<AttributeValidationException>(() => writer.UpdateConfiguration());
        }
    }
}
