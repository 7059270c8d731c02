/*
 * Checks that every art path the plug-in names is embedded in its WPF resources. It gathers the
 * constant strings of Images and NineGridImages and the five icon URIs from each task document
 * type's export attribute. It strips the pack URI prefix from those URIs and looks up each path
 * among the keys of the assembly's .g.resources.
 */
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Resources;
using NationalInstruments.InstrumentFramework.Digital.Resources;
using NationalInstruments.Shell;
using Xunit;
using Input = NationalInstruments.InstrumentFramework.Digital.Input;
using Output = NationalInstruments.InstrumentFramework.Digital.Output;

namespace Digital.Tests
{
    public class ResourceTests
    {
        [Fact]
        public void EveryArtPathThatThePlugInNamesIsEmbedded()
        {
            var assembly = typeof(Images).Assembly;
            // Substring assumes every document URI starts with this pack prefix for the plug-in's
            // own assembly; a URI with any other prefix would be cut in the wrong place.
            var prefix = $"pack://application:,,,/{assembly.GetName().Name};component/";
            var documentUris = new[] { typeof(Input.SourceModel.TaskDocumentType), typeof(Output.SourceModel.TaskDocumentType) }
                .Select(type => type.GetCustomAttribute<ExportDocumentAndFileTypeAttribute>())
                .SelectMany(type => new[] { type.IconUri, type.LargeIconUri, type.NineGridIconUri, type.SmallIconSource, type.LargeIconSource })
                .Select(uri => uri.Substring(prefix.Length));
            var paths = new[] { typeof(Images), typeof(NineGridImages) }
                .SelectMany(type => type.GetFields(BindingFlags.Public | BindingFlags.Static))
                .Select(field => (string)field.GetRawConstantValue())
                .Concat(documentUris)
                .ToList();

            // If the assembly has no such resource, the stream is null and the ResourceReader
            // constructor throws.
            using (var stream = assembly.GetManifestResourceStream(assembly.GetName().Name + ".g.resources"))
            using (var reader = new ResourceReader(stream))
            {
                var embedded = reader.Cast<DictionaryEntry>().Select(entry => (string)entry.Key).ToList();
                // The count is 10 icon URIs from the two document types plus 14 constants from the
                // image classes, so a new image constant must raise this number.
                Assert.Equal(24, paths.Count);
                Assert.All(paths, path => Assert.Contains(path, embedded));
            }
        }
    }
}
