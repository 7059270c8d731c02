// The host application's part, which cannot be had here: it finds the plug-in's exports by their
// attributes and pairs them by instrument name, and does New, Save and Open of .task documents.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Reflection;
using NationalInstruments.InstrumentFramework;
using NationalInstruments.Shell;
using NationalInstruments.SoftFrontPanel.Design;
using NationalInstruments.SourceModel.Envoys;
using Newtonsoft.Json.Linq;

namespace Example
{
    /// <summary>
    /// The parts that a plug-in exports for one instrument.
    /// </summary>
    public sealed class InstrumentParts
    {
        public InstrumentParts(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public IInstrumentFactory Factory { get; set; }

        public ExportDocumentAndFileTypeAttribute DocumentType { get; set; }

        public ISoftFrontPanel SoftFrontPanel { get; set; }

        public List<Type> EnvoyFactories { get; } = new List<Type>();
    }

    public static class Host
    {
        private const string InstrumentKey = "Instrument";
        private const string ConfigurationKey = "Configuration";

        /// <summary>
        /// Finds the plug-in's exports by their attributes, without reflecting over their members (the WPF
        /// icon members do not load here), and pairs them by the unlocalized instrument name.
        /// </summary>
        public static IReadOnlyDictionary<string, InstrumentParts> Load(Assembly plugin)
        {
            var instruments = new Dictionary<string, InstrumentParts>();
            InstrumentParts PartsOf(string name) =>
                instruments.TryGetValue(name, out var parts) ? parts : instruments[name] = new InstrumentParts(name);

            foreach (var type in plugin.GetExportedTypes())
            {
                var factory = type.GetCustomAttribute<ExportInstrumentFactoryAttribute>();
                if (factory != null)
                {
                    PartsOf(factory.InstrumentName).Factory = (IInstrumentFactory)Activator.CreateInstance(type);
                }

                var documentType = type.GetCustomAttribute<ExportDocumentAndFileTypeAttribute>();
                if (documentType != null)
                {
                    PartsOf(documentType.Name).DocumentType = documentType;
                }

                if (type.GetCustomAttributes<ExportAttribute>().Any(export => export.ContractType == typeof(ISoftFrontPanel)))
                {
                    var panel = (ISoftFrontPanel)Activator.CreateInstance(type);
                    PartsOf(panel.InstrumentName).SoftFrontPanel = panel;
                }

                var binding = type.GetCustomAttribute<BindsToModelDefinitionTypeAttribute>();
                if (binding != null && type.IsDefined(typeof(ExportEnvoyServiceFactoryAttribute)))
                {
                    PartsOf(binding.Name).EnvoyFactories.Add(type);
                }
            }

            return instruments;
        }

        public static IInstrument New(InstrumentParts parts, IDriverFactory driverFactory, IDeviceManager deviceManager)
        {
            if (!parts.DocumentType.IsNewableFromNewMenu)
            {
                throw new InvalidOperationException($"{parts.Factory.Name} documents cannot be made new.");
            }

            return parts.Factory.CreateInstrument(new InstrumentConstructorParameters { DriverFactory = driverFactory, DeviceManager = deviceManager });
        }

        /// <summary>
        /// Saves the instrument's configuration as a document of its instrument.
        /// </summary>
        public static void Save(InstrumentParts parts, IInstrument instrument, string path)
        {
            if (!parts.DocumentType.SupportsSaveCommand || Path.GetExtension(path) != parts.DocumentType.FileExtension)
            {
                throw new InvalidOperationException($"{parts.Factory.Name} documents are saved as {parts.DocumentType.FileExtension} files.");
            }

            var document = new JObject { [InstrumentKey] = parts.Name, [ConfigurationKey] = instrument.ExportConfiguration() };
            File.WriteAllText(path, document.ToString());
        }

        /// <summary>
        /// Opens a document into a new instrument of the instrument it names.
        /// </summary>
        public static IInstrument Open(IReadOnlyDictionary<string, InstrumentParts> instruments, string path, IDriverFactory driverFactory, IDeviceManager deviceManager)
        {
            var document = JObject.Parse(File.ReadAllText(path));
            var instrument = New(instruments[(string)document[InstrumentKey]], driverFactory, deviceManager);
            instrument.ImportConfiguration((JObject)document[ConfigurationKey]);
            return instrument;
        }
    }
}
