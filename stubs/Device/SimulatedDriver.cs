// Stand-in for the digital device's driver, which cannot be had here: it keeps each line alias's read
// and write configuration, drives and reads the levels of the simulated devices' lines, and validates
// line aliases.
using System;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.InstrumentFramework;
using DigitalDriverOperations = NationalInstruments.InstrumentFramework.Digital.IDriverOperations;

namespace SimulatedDevices
{
    public sealed class SimulatedDriver : DigitalDriverOperations
    {
        private readonly SimulatedDeviceManager deviceManager;
        private readonly Dictionary<string, LineConfiguration> readConfiguration = new Dictionary<string, LineConfiguration>();
        private readonly Dictionary<string, LineConfiguration> writeConfiguration = new Dictionary<string, LineConfiguration>();

        public SimulatedDriver(SimulatedDeviceManager deviceManager)
        {
            this.deviceManager = deviceManager;
        }

        public IDeviceManager DeviceManager => deviceManager;

        /// <summary>
        /// Gets whether the driver's task was aborted and not configured since.
        /// </summary>
        public bool Aborted { get; private set; }

        /// <summary>
        /// The update information is not used here: configuring only records the line's enabled
        /// flag and source and clears the abort flag, and no device level changes until Read or
        /// Write.
        /// </summary>
        public void ConfigureRead(string line, bool enabled, string source, IUpdateInformation updateInformation)
        {
            readConfiguration[line] = new LineConfiguration(enabled, source);
            Aborted = false;
        }

        public void QueryRead(string line, out bool enabled, out string source)
        {
            Query(readConfiguration, line, out enabled, out source);
        }

        /// <summary>
        /// No hardware is sampled here. Each enabled read line reports the level stored on the
        /// present simulated device that has its source, which is the level Write last set there,
        /// or low if nothing was written.
        /// </summary>
        public void Read(out string[] lines, out bool[] values)
        {
            var enabledLines = readConfiguration.Where(line => line.Value.Enabled).ToList();
            lines = enabledLines.Select(line => line.Key).ToArray();
            values = enabledLines.Select(line => LevelAt(line.Value.Source)).ToArray();
        }

        public void ConfigureWrite(string line, bool enabled, string source, IUpdateInformation updateInformation)
        {
            writeConfiguration[line] = new LineConfiguration(enabled, source);
            Aborted = false;
        }

        public void QueryWrite(string line, out bool enabled, out string source)
        {
            Query(writeConfiguration, line, out enabled, out source);
        }

        /// <summary>
        /// Lines and values are paired by index. Each write sets the simulated level that Read
        /// later returns for the same source.
        /// </summary>
        public void Write(string[] lines, bool[] values)
        {
            for (var i = 0; i < lines.Length; i++)
            {
                var source = writeConfiguration[lines[i]].Source;
                var device = deviceManager.FindPresentDevice(source)
                    ?? throw new InvalidOperationException($"No present device has the line {source}.");
                device.Levels[source] = values[i];
            }
        }

        public void ClearConfiguration()
        {
            readConfiguration.Clear();
            writeConfiguration.Clear();
        }

        /// <summary>
        /// In this stub, aborting only raises the flag. The configuration and the simulated levels
        /// stay as they were, and the next ConfigureRead or ConfigureWrite lowers the flag again.
        /// </summary>
        public void Abort()
        {
            Aborted = true;
        }

        private static void Query(Dictionary<string, LineConfiguration> configuration, string line, out bool enabled, out string source)
        {
            // A line that is not configured reads back as disabled, with no source.
            configuration.TryGetValue(line, out var lineConfiguration);
            enabled = lineConfiguration?.Enabled ?? false;
            source = lineConfiguration?.Source;
        }

        private bool LevelAt(string source)
        {
            var device = deviceManager.FindPresentDevice(source)
                ?? throw new InvalidOperationException($"No present device has the line {source}.");
            return device.Levels[source];
        }

        private sealed class LineConfiguration
        {
            public LineConfiguration(bool enabled, string source)
            {
                Enabled = enabled;
                Source = source;
            }

            public bool Enabled { get; }

            public string Source { get; }
        }
    }

    /// <summary>
    /// Accepts a line alias of letters, digits, spaces and underscores.
    /// </summary>
    public sealed class SimulatedNameValidator : INameValidator
    {
        public bool IsValidName(string name)
        {
            return !string.IsNullOrWhiteSpace(name) && name.All(c => char.IsLetterOrDigit(c) || c == ' ' || c == '_');
        }
    }

    public sealed class SimulatedDriverFactory : IDriverFactory
    {
        private readonly SimulatedDeviceManager deviceManager;

        public SimulatedDriverFactory(SimulatedDeviceManager deviceManager)
        {
            this.deviceManager = deviceManager;
        }

        /// <summary>
        /// Gets the driver that this factory made last.
        /// </summary>
        public SimulatedDriver Driver { get; private set; }

        public IDriverOperations CreateDriverOperations()
        {
            return Driver = new SimulatedDriver(deviceManager);
        }

        public INameValidator CreateNameValidator()
        {
            return new SimulatedNameValidator();
        }
    }
}
