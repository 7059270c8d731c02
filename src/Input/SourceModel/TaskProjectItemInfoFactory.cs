/*
 * Exports a project item info envoy factory bound to the reader's instrument name. All of its
 * behavior comes from BaseTaskProjectItemInfoFactory.
 */
using NationalInstruments.InstrumentFramework.Document;
using NationalInstruments.InstrumentFramework.Document.SourceModel;
using NationalInstruments.ProjectExplorer;
using NationalInstruments.SourceModel.Envoys;
using NationalInstruments.SourceModel.Persistence;

namespace NationalInstruments.InstrumentFramework.Digital.Input.SourceModel
{
    /// <summary>
    /// The binding reads the factory's constant, so renaming that constant moves this export too.
    /// </summary>
    [ExportEnvoyServiceFactory(typeof(IProjectItemInfo))]
    [ProvidedInterface(typeof(IProjectItemProvideContextMenuItems))]
    [BindsToModelDefinitionType(InstrumentFactory.UnlocalizedInstrumentName)]
    public sealed class TaskProjectItemInfoFactory : BaseTaskProjectItemInfoFactory
    {
    }
}
