/*
 * Builds instruments for the tests on a simulated device manager whose devices each offer 8 lines.
 * It also reads lines, their table-row State and the driver's read settings. Create passes the
 * factory a driver factory and the device manager, then returns the driver that this driver
 * factory holds.
 */
using System.Linq;
using NationalInstruments.InstrumentFramework;
using SimulatedDevices;

namespace Digital.Tests
{
    /// <summary>
    /// Makes instruments through the plug-in's factories on simulated devices, as the host does.
    /// </summary>
    internal static class Simulation
    {
        public static SimulatedDeviceManager Devices(params string[] deviceNames)
        {
            return new SimulatedDeviceManager(deviceNames.Select(name => new SimulatedDevice(name, 8)).ToArray());
        }

        public static IInstrument Create(IInstrumentFactory factory, SimulatedDeviceManager devices, out SimulatedDriver driver)
        {
            var driverFactory = new SimulatedDriverFactory(devices);
            var instrument = factory.CreateInstrument(new InstrumentConstructorParameters { DriverFactory = driverFactory, DeviceManager = devices });
            driver = driverFactory.Driver;
            return instrument;
        }

        public static HardwareChannel Line(IInstrument instrument, int index)
        {
            // index is the position in the memento's channel list, and the cast throws if that
            // channel is not a hardware line.
            return (HardwareChannel)instrument.Memento.Channels.ElementAt(index);
        }

        /// <summary>
        /// Gets the line's state as its row of the table shows it.
        /// </summary>
        public static IViewModelAttribute State(IInstrument instrument, int index)
        {
            // A new row view model is made on every call, and tests both set and read State
            // through it.
            return Line(instrument, index).CreateTableRowViewModel(instrument).Value;
        }

        public static bool QueryRead(SimulatedDriver driver, IChannel line, out string source)
        {
            // The driver is looked up by the line's current alias, so a renamed line must be
            // configured again before this finds it.
            driver.QueryRead(line.Alias.CurrentValue, out var enabled, out source);
            return enabled;
        }
    }
}
