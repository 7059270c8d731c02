// Stand-in for the host application's instrument framework: the exports by which the host finds a
// plug-in's parts (document types, soft front panels, envoy and project item factories), and the
// framework's own texts.
using System;
using NationalInstruments.Core;
using NationalInstruments.SoftFrontPanel.Design;

namespace NationalInstruments.Core
{
    public enum UserAddableState
    {
        AddableInAllLicenses,
    }
}

namespace NationalInstruments.Shell
{
    /// <summary>
    /// Exports a document type, bound to an instrument by the instrument's unlocalized name, with its file
    /// extension, the commands it supports and its icons.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExportDocumentAndFileTypeAttribute : Attribute
    {
        public ExportDocumentAndFileTypeAttribute(
            string name,
            Type nameResourceType,
            string nameResourceKey,
            Type descriptionResourceType,
            string descriptionResourceKey,
            Type fileTypeResourceType,
            string fileTypeResourceKey,
            string defaultFileNameResourceKey,
            string fileExtension,
            string defaultPathSubDir,
            bool isHidden,
            string displayNameFormat,
            double documentRelativeImportance,
            string helpTopic,
            bool isNewableFromNewMenu,
            bool isNewableFromFileDialog,
            string openCommandFormat,
            string iconUri,
            string largeIconUri,
            string nineGridIconUri,
            bool showSubDirInProjectExplorer,
            UserAddableState userAddableState,
            bool supportsSaveCommand,
            bool supportsSaveAsCommand,
            string smallIconSource,
            string largeIconSource,
            bool nonVolatile)
        {
            Name = name;
            FileExtension = fileExtension;
            IsNewableFromNewMenu = isNewableFromNewMenu;
            SupportsSaveCommand = supportsSaveCommand;
            IconUri = iconUri;
            LargeIconUri = largeIconUri;
            NineGridIconUri = nineGridIconUri;
            SmallIconSource = smallIconSource;
            LargeIconSource = largeIconSource;
        }

        public string Name { get; }

        public string FileExtension { get; }

        public bool IsNewableFromNewMenu { get; }

        public bool SupportsSaveCommand { get; }

        public string IconUri { get; }

        public string LargeIconUri { get; }

        public string NineGridIconUri { get; }

        public string SmallIconSource { get; }

        public string LargeIconSource { get; }
    }
}

namespace NationalInstruments.SoftFrontPanel.Design
{
    public interface ISoftFrontPanel
    {
        string InstrumentName { get; }
    }
}

namespace NationalInstruments.SourceModel.Envoys
{
    public interface IInitializeEnvoy
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExportEnvoyServiceFactoryAttribute : Attribute
    {
        public ExportEnvoyServiceFactoryAttribute(Type serviceType)
        {
            ServiceType = serviceType;
        }

        public Type ServiceType { get; }
    }

    /// <summary>
    /// Binds an envoy service factory to the documents of the instrument with this unlocalized name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BindsToModelDefinitionTypeAttribute : Attribute
    {
        public BindsToModelDefinitionTypeAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}

namespace NationalInstruments.SourceModel.Persistence
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ProvidedInterfaceAttribute : Attribute
    {
        public ProvidedInterfaceAttribute(Type interfaceType)
        {
            InterfaceType = interfaceType;
        }

        public Type InterfaceType { get; }
    }
}

namespace NationalInstruments.ProjectExplorer
{
    public interface IProjectItemInfo
    {
    }

    public interface IProjectItemProvideContextMenuItems
    {
    }
}

namespace NationalInstruments.InstrumentFramework.Document.SourceModel
{
    public abstract class BaseSoftFrontPanel : ISoftFrontPanel
    {
        protected BaseSoftFrontPanel(string instrumentName)
        {
            InstrumentName = instrumentName;
        }

        public string InstrumentName { get; }
    }

    public abstract class BaseTaskDocumentType
    {
    }

    public abstract class BaseTaskInitializeEnvoyFactory
    {
    }

    public abstract class BaseTaskProjectItemInfoFactory
    {
    }
}

namespace NationalInstruments.InstrumentFramework.Document.Resources
{
    public static class Strings
    {
        public static string FileExtensionName => "Task";
    }
}

namespace NationalInstruments.InstrumentFramework.Resources
{
    public static class Strings
    {
        public static string AccessoryModelName => "Accessory Model Name";

        public static string Channel => "Channel";

        public static string Color => "Color";

        public static string Default => "Default";

        public static string DeviceModelName => "Device Model Name";

        public static string Documentation => "Documentation";

        public static string Input => "Input";

        public static string Name => "Name";

        public static string Output => "Output";

        public static string Pinout => "Pinout";
    }
}
