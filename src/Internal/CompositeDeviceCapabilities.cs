using System.Collections.Generic;
using System.Linq;
using IDeviceCapabilities = NationalInstruments.InstrumentFramework.Digital.IDeviceCapabilities;

namespace NationalInstruments.InstrumentFramework.Digital.Internal
{
    /// <summary>
    /// Composite device capabilities, which use the device manager to restrict device capabilities only to devices
    /// currently plugged into the system.
    /// </summary>
    internal sealed class CompositeDeviceCapabilities : BaseCompositeDeviceCapabilities<IDeviceCapabilities>, IDeviceCapabilities
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CompositeDeviceCapabilities"/> class.
        /// </summary>
        /// <param name="deviceManager">The device manager.</param>
        public CompositeDeviceCapabilities(IDeviceManager deviceManager)
            : base(deviceManager)
        {
        }

        /// <inheritdoc/>
        public override IEnumerable<string> Sources
        {
            // Sources are filtered on every read, so a device unplugged since the last read drops
            // out; the list is materialized to avoid enumerating the device manager twice.
            get { return base.Sources.Where(source => DeviceManager.IsSourceAvailable(source)).ToList(); }
        }
    }
}
