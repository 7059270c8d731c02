/*
 * Declares the digital driver contract on top of the base driver operations: per-line read and
 * write configuration, queries returning that configuration, and bulk reads and writes.
 */
namespace NationalInstruments.InstrumentFramework.Digital
{
    public interface IDriverOperations : NationalInstruments.InstrumentFramework.IDriverOperations
    {
        void ConfigureRead(string line, bool enabled, string source, IUpdateInformation updateInformation);
        void QueryRead(string line, out bool enabled, out string source);
        /// <summary>
        /// Read returns line strings together with their boolean values.
        /// </summary>
        void Read(out string[] lines, out bool[] values);
        void ConfigureWrite(string line, bool enabled, string source, IUpdateInformation updateInformation);
        void QueryWrite(string line, out bool enabled, out string source);
        void Write(string[] lines, bool[] values);
    }
}
