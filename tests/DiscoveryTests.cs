/*
 * Checks how device discovery events reach a digital input instrument. Only the simulated device
 * manager's Add and Remove calls change the lines' presence, offered sources and enabled state; no
 * call is made on the instrument in between. Each test configures once before the events, so the
 * driver already holds the lines when the events arrive.
 */
using System;
using System.Linq;
using NationalInstruments.InstrumentFramework;
using SimulatedDevices;
using Xunit;
using Input = NationalInstruments.InstrumentFramework.Digital.Input;

namespace Digital.Tests
{
    public class DiscoveryTests
    {
        [Fact]
        public void RemovedDeviceMakesItsLinesMissingUntilItIsAddedBack()
        {
            // The 8 given here lets the device offer line0 through line7, which is why line7 is
            // expected among the offered sources after the device comes back.
            var device = new SimulatedDevice("SimDev1", 8);
            var devices = new SimulatedDeviceManager(device);
            var reader = Simulation.Create(new Input.InstrumentFactory(), devices, out var driver);
            var line = (HardwareChannel)reader.AddChannels()[0];
            reader.UpdateConfiguration();

            // Once the device is gone, the line offers no sources, the memento refuses new lines
            // and configuring throws the missing-lines error.
            devices.Remove("SimDev1");
            Assert.Equal(DevicePresence.NotPresent, line.DevicePresence);
            Assert.Empty(line.Source.SupportedEnumValueInformationPairs);
            Assert.False(reader.Memento.CanAddChannel);
            Assert.Throws<InvalidOperationException>(() => reader.UpdateConfiguration());

            // Adding the same device object back restores presence and the offered sources without
            // any call on the instrument; the driver still reports the line's first source, line0.
            devices.Add(device);
            Assert.Equal(DevicePresence.Present, line.DevicePresence);
            Assert.Contains("SimDev1/port0/line7", line.Source.SupportedEnumValueInformationPairs.Select(pair => pair.Key));
            reader.UpdateConfiguration();
            Assert.True(Simulation.QueryRead(driver, line, out var source));
            Assert.Equal("SimDev1/port0/line0", source);
        }

        [Fact]
        public void OnlyAnEventForADeviceInUseOverwritesTheLinesFromHardware()
        {
            var devices = Simulation.Devices("SimDev1");
            var reader = Simulation.Create(new Input.InstrumentFactory(), devices, out _);
            var line = reader.AddChannels()[0];
            reader.UpdateConfiguration();
            // The line is disabled only locally, while the driver keeps it enabled from the update
            // just before.
            reader.EnableChannel(line, false);

            // An event for a device that no line uses leaves the local change alone.
            devices.Add(new SimulatedDevice("SimDev2", 8));
            Assert.False(line.Enabled.CurrentValue);

            // A new device object with the in-use name counts as that device, so the lines are
            // read back from hardware and Enabled returns to the driver's true.
            devices.Add(new SimulatedDevice("SimDev1", 8));
            Assert.True(line.Enabled.CurrentValue);
        }
    }
}
