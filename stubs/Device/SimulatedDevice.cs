// Stand-in for the digital I/O devices, which cannot be had here: simulated devices whose lines are
// the sources, and the device manager over them. The lines are wired back, so a level that the writer
// drives on a line is the level that the reader reads from it.
using System;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.InstrumentFramework;
using DigitalDeviceCapabilities = NationalInstruments.InstrumentFramework.Digital.IDeviceCapabilities;

namespace SimulatedDevices
{
    /// <summary>
    /// A simulated device with one port of digital lines, named like <c>SimDev1/port0/line0</c>, all low at first.
    /// </summary>
    public sealed class SimulatedDevice : IDeviceInformation, DigitalDeviceCapabilities
    {
        public SimulatedDevice(string name, int lineCount, DevicePresence devicePresence = DevicePresence.Present)
        {
            Name = name;
            DevicePresence = devicePresence;
            Sources = Enumerable.Range(0, lineCount).Select(line => $"{name}/port0/line{line}").ToList();
            Levels = Sources.ToDictionary(source => source, source => false);
        }

        public string Name { get; }

        public string ProductIdentifier => "Simulated Digital I/O";

        public DeviceConnectionMode DeviceConnectionMode => DeviceConnectionMode.Local;

        public DevicePresence DevicePresence { get; }

        public IDeviceCapabilities DeviceCapabilities => this;

        public IEnumerable<string> Sources { get; }

        /// <summary>
        /// Gets the level of each line, high being true.
        /// </summary>
        public IDictionary<string, bool> Levels { get; }
    }

    public sealed class SimulatedDeviceManager : IDeviceManager
    {
        private readonly List<SimulatedDevice> devices;

        public SimulatedDeviceManager(params SimulatedDevice[] devices)
        {
            this.devices = devices.ToList();
        }

        public event Action<IReadOnlyCollection<IDeviceInformation>> DevicesChanged;

        public IEnumerable<IDeviceInformation> Devices => devices;

        /// <summary>
        /// Adds a device, in place of any device of the same name.
        /// </summary>
        public void Add(SimulatedDevice device)
        {
            devices.RemoveAll(known => known.Name == device.Name);
            devices.Add(device);
            DevicesChanged?.Invoke(new[] { device });
        }

        public void Remove(string deviceName)
        {
            var removed = devices.Where(device => device.Name == deviceName).ToList();
            devices.RemoveAll(removed.Contains);
            DevicesChanged?.Invoke(removed);
        }

        public IDeviceInformation GetDeviceInformationForSource(string source)
        {
            var deviceName = source.Split('/')[0];
            return devices.FirstOrDefault(device => device.Name == deviceName)
                ?? new SimulatedDevice(deviceName, 0, DevicePresence.NotPresent);
        }

        public bool IsSourceAvailable(string source)
        {
            return FindPresentDevice(source) != null;
        }

        internal SimulatedDevice FindPresentDevice(string source)
        {
            return devices.FirstOrDefault(device => device.DevicePresence == DevicePresence.Present && device.Levels.ContainsKey(source));
        }
    }
}
