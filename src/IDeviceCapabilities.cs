namespace NationalInstruments.InstrumentFramework.Digital
{
    /// <summary>
    /// Capabilities of a device with digital lines; its sources are the lines.
    /// </summary>
    public interface IDeviceCapabilities : NationalInstruments.InstrumentFramework.IDeviceCapabilities
    {
    }
}
