using NationalInstruments.InstrumentFramework.Document.SourceModel;
using NationalInstruments.SoftFrontPanel.Design;
using NationalInstruments.SourceModel.Envoys;

namespace NationalInstruments.InstrumentFramework.Digital.Input.SourceModel
{
    /// <summary>
    /// Provides the envoy factory that creates the envoy for Initializing a SystemDefinitionFile
    /// </summary>
    [ExportEnvoyServiceFactory(typeof(IInitializeEnvoy))]
    [BindsToModelDefinitionType(InstrumentFactory.UnlocalizedInstrumentName)]
    public sealed class TaskInitializeEnvoyFactory : BaseTaskInitializeEnvoyFactory
    {
    }
}
