// Stand-in for the host application's instrument framework: the device and driver contracts that the
// host hands to an instrument.
using System;
using System.Collections.Generic;
using System.Linq;

namespace NationalInstruments.InstrumentFramework
{
    public enum DevicePresence
    {
        Present,
        NotPresent,
        Disabled,
    }

    public enum DeviceConnectionMode
    {
        Local,
        Network,
    }

    public interface IDeviceCapabilities
    {
        IEnumerable<string> Sources { get; }
    }

    public interface IDeviceInformation
    {
        string Name { get; }
        string ProductIdentifier { get; }
        DeviceConnectionMode DeviceConnectionMode { get; }
        DevicePresence DevicePresence { get; }
        IDeviceCapabilities DeviceCapabilities { get; }
    }

    /// <summary>
    /// The devices of the system. Adding or removing a device raises <see cref="DevicesChanged"/> with the
    /// devices involved.
    /// </summary>
    public interface IDeviceManager
    {
        event Action<IReadOnlyCollection<IDeviceInformation>> DevicesChanged;

        IEnumerable<IDeviceInformation> Devices { get; }

        /// <summary>
        /// Gets the device that a source belongs to; a source of no known device gets a device that is not present.
        /// </summary>
        IDeviceInformation GetDeviceInformationForSource(string source);

        /// <summary>
        /// Gets whether a present device offers the source.
        /// </summary>
        bool IsSourceAvailable(string source);
    }

    public interface IDeviceDiscoveryObserver
    {
        void OnDevicesChanged(IDeviceManager deviceManager);
    }

    public interface IDriverOperations
    {
        IDeviceManager DeviceManager { get; }

        void ClearConfiguration();

        void Abort();
    }

    public interface IDriverFactory
    {
        IDriverOperations CreateDriverOperations();

        INameValidator CreateNameValidator();
    }

    public interface INameValidator
    {
        bool IsValidName(string name);
    }

    /// <summary>
    /// The capabilities of all devices of the device manager whose capabilities are of the given kind.
    /// </summary>
    public abstract class BaseCompositeDeviceCapabilities<TDeviceCapabilities> : IDeviceCapabilities
        where TDeviceCapabilities : IDeviceCapabilities
    {
        protected BaseCompositeDeviceCapabilities(IDeviceManager deviceManager)
        {
            DeviceManager = deviceManager;
        }

        public virtual IEnumerable<string> Sources
        {
            get
            {
                return DeviceManager.Devices
                    .Select(device => device.DeviceCapabilities)
                    .OfType<TDeviceCapabilities>()
                    .SelectMany(capabilities => capabilities.Sources);
            }
        }

        protected IDeviceManager DeviceManager { get; }
    }
}
