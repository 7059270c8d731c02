/*
 * Distinguishes reading from writing for a line.
 */
namespace NationalInstruments.InstrumentFramework.Digital
{
    public enum LineDirection
    {
        Read,
        Write,
    }
}
