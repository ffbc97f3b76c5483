/*
 * Defines the shared shape of a Bluetooth command set. Subclasses assign the command code and
 * format properties in their constructors and implement framing and reply parsing. The base class
 * holds the manufacturer id and the control characters that delimit frames and fields.
 */
using MineTra.Data;
using MineTra.Services;
using MineTra.Utilities;

namespace MineTra.Transmitters
{
    public abstract class BluetoothCommandInterface
    {
        /// <summary>
        /// Stx opens a frame, Etx closes it, and Rx separates fields inside it; the generic
        /// implementation builds and splits frames with these.
        /// </summary>
        public const char Stx = (char)0x02;
        public const char Etx = (char)0x03;
        public const char Ack = (char)0x06;
        public const char Nak = (char)0x15;
        public const char Rx = (char)0x1e;

        public abstract string CreateCommand(string command, string data = null);
        public abstract string GetProductId(string deviceInfo);
        public abstract void GetMonitoringDataFromLog(MonitoringData monitoringData, string apiVersion, string logData);
        public abstract DeviceStatusData GetDataFromDeviceStatus(string data);

        public BluetoothCommandInterface(string manufactureId)
        {
            ManufactureId = manufactureId;
        }

        /// <summary>
        /// The setters are protected, so only this class and its subclasses can assign these
        /// values.
        /// </summary>
        public string ManufactureId { get; protected set;}
        public string ReadApiVersionCommand { get; protected set;}
        public string ReadIdentityCommand { get; protected set;}
        public string WriteIdentityCommand { get; protected set; }
        public string ReadConfigurationCommand { get; protected set;}
        public string WriteConfigurationCommand { get; protected set; }
        public string ResetToDefaultCommand { get; protected set;}
        public string ChangePasswordCommand { get; protected set;}
        public string SimulationCommand { get; protected set;}
        public string UnlockDeviceCommand { get; protected set; }
        public string ReadLogCommand { get; protected set; }
        public string DeviceStatusCommand { get; protected set; }
        public string CommandResponseRegex { get; protected set; }
        public string CommandRequestFormat { get; protected set; }
        public string CommandDataRequestFormat { get; protected set; }

        public const string ReadManufactureIdCommand = "FF";

        /// <summary>
        /// By default a reply matches a request only when the two strings are exactly equal;
        /// subclasses may override this.
        /// </summary>
        public virtual bool IsResponseCommand(string commandRequest, string commandResponse) { return commandRequest == commandResponse; }
    }
}
