/*
 * Registers the .task document and file type for the digital reader entirely through the export
 * attribute. The class body holds only a constant and an empty constructor. The attribute keys the
 * document to InstrumentFactory.UnlocalizedInstrumentName and takes its display names from the
 * DigitalInput resource.
 */
using NationalInstruments.Core;
using NationalInstruments.InstrumentFramework.Document;
using NationalInstruments.InstrumentFramework.Document.SourceModel;
using NationalInstruments.SourceModel.Envoys;
using NationalInstruments.Shell;

namespace NationalInstruments.InstrumentFramework.Digital.Input.SourceModel
{
    // The writer registers the same .task extension. The first argument, the instrument name, is
    // what differs between the two. documentRelativeImportance reuses the factory constant, so the
    // document's ranking matches the factory's Weight.
    [ExportDocumentAndFileTypeAttribute(InstrumentFactory.UnlocalizedInstrumentName,
        typeof(Resources.Strings),
        nameof(Resources.Strings.DigitalInput),
        typeof(Resources.Strings),
        nameof(Resources.Strings.DigitalInput),
        typeof(Document.Resources.Strings),
        nameof(Document.Resources.Strings.FileExtensionName),
        nameof(Resources.Strings.DigitalInput),
        ".task",
        defaultPathSubDir: null, // null if no subdir
        false,
        "{1}",
        documentRelativeImportance: InstrumentFactory.RelativeImportance,
        "",
        isNewableFromNewMenu: true,
        isNewableFromFileDialog: true,
        "openDocument {0}",
        iconUri: "pack://application:,,,/NationalInstruments.InstrumentFramework.Digital.Plugin;component/resources/images/input_16x16.png",
        largeIconUri: "pack://application:,,,/NationalInstruments.InstrumentFramework.Digital.Plugin;component/resources/images/input_32x32.png",
        nineGridIconUri: "pack://application:,,,/NationalInstruments.InstrumentFramework.Digital.Plugin;component/resources/ninegridimages/input_40x40.xml",
        showSubDirInProjectExplorer: true,
        UserAddableState.AddableInAllLicenses,
        supportsSaveCommand: true,
        supportsSaveAsCommand: true,
        smallIconSource: "pack://application:,,,/NationalInstruments.InstrumentFramework.Digital.Plugin;component/resources/images/input_16x16.png",
        largeIconSource: "pack://application:,,,/NationalInstruments.InstrumentFramework.Digital.Plugin;component/resources/images/input_32x32.png",
        nonVolatile: true)]
    public sealed class TaskDocumentType : BaseTaskDocumentType
    {
        // ReSharper disable once UnusedMember.Local
        private const string NameResourceKey = "DigitalInput"; // used for deserialization - DO NOT LOCALIZE OR BREAKING CHANGE

        // The constructor is empty because all registration data is in the attribute above.
        public TaskDocumentType()
        {
        }
    }
}
