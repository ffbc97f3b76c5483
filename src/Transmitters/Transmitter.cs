/*
 * Abstract base for transmitter view models: it holds device identity, readings, the configurable
 * measurement settings and capability flags that derived transmitter types fill in and translate
 * to and from their Bluetooth or NFC formats. Most properties store their value through
 * BaseViewModel.SetProperty, and text settings are first passed through StringUtils.Truncate with
 * fixed limits. The constructor loads defaults, with temperatures in Kelvin, and derived
 * constructors then replace the sensor table, filter levels and capability flags. Properties
 * marked JsonIgnore are left out by Newtonsoft.Json, so the serialized form keeps settings such as
 * tag, ranges and sensor options and drops identity, readings and capability flags.
 */
using System;
using System.Globalization;
using System.Linq;
using MineTra.Data;
using MineTra.Devices;
using MineTra.Utilities;
using MineTra.ViewModels;
using Newtonsoft.Json;

namespace MineTra.Transmitters
{
    public abstract class Transmitter
        : BaseViewModel, IDevice
    {
        public Transmitter()
        {
            // Today's UTC date in DateFormat, which gives eight digits: year, month, day.
            ConfigurationDate = DateTime.UtcNow.ToString(DateFormat, CultureInfo.InvariantCulture);
            // Range defaults are in Kelvin: 273.15 K is 0 °C and 373.15 K is 100 °C, while the
            // measured error correction points use the rounded values 273.0 and 373.0.
            RangeLower = 273.15;
            RangeUpper = 373.15;
            ErrorCorrectionMeasuredUpper = 373.0;
            ErrorCorrectionMeasuredLower = 273.0;
            SensorBreak = ErrorIndication.UpScale;
            SensorShortCircuit = ErrorIndication.UpScale;
            IsSensorBreakEnabled = true;
            IsSensorBreakSupported = false;
            IsSensorShortCircuitEnabled = true;
            IsSensorShortCircuitSupported = false;
            Unit = TemperatureUnit.Celcius;
            ErrorCorrectionLower = 0.0;
            ErrorCorrectionUpper = 0.0;
            MaxErrorCorrection = 5.0;
            // Copies the four default coefficient constants through their setters, so they start
            // equal to the CvdXDefault values.
            SetCvdDefaults();
            // Loop span defaults to 4 and 20; these and the following auto-properties raise no
            // change notification when set.
            SpanLowCurrentLoopValue = 4;
            SpanHighCurrentLoopValue = 20;
            OutputInverted = 0;
            WireResistance = 0;
            ColdJunctionTemperatureType = ColdJunctionTemperatureType.Internal;
            FixedColdJunctionTemperature = 273.15+20; // By default set to 20 degrees celcius in Kelvin
            // Base default of 10; Transmitter130RTD replaces it with 1000.
            PtXResistance = 10;
            IsHartSupported = false;
            HartFinalAssemblyNumber = 0;
            IsHartFixedCurrentMode = false;
            HartSerialNumber = 0;
            HartLongTag = "Long Tag";
            HartPollingAddress = 0;

            IsMessageAndDescriptorSupported = false;
            IsResetToDefaultSupported = false;
            IsPasswordSupported = false;
            IsSimulationSupported = false;
            // Default to bluetooth connection support.
            SupportedConnectionTypes = new[]
            {
                ConnectionType.Bluetooth
            };
        }

        /// <summary>
        /// Runs the parameterless constructor first, so all defaults are in place before Metadata
        /// is assigned.
        /// </summary>
        public Transmitter(DeviceMetadata transmitterMetadata)
            : this()
        {
            Metadata = transmitterMetadata;
        }

        #region IDevice members

        [JsonIgnore]
        public DeviceMetadata Metadata { get; set; }

        [JsonIgnore]
        public string ProductId
        {
            get => m_ProductId;
            set => SetProperty(ref m_ProductId, value);
        }

        [JsonIgnore]
        public string FirmwareVersion
        {
            get => m_Firmware;
            set => SetProperty(ref m_Firmware, value);
        }

        [JsonIgnore]
        public string HardwareVersion
        {
            get => m_HardwareVersion;
            set => SetProperty(ref m_HardwareVersion, value);
        }

        [JsonIgnore]
        public string SerialNumber
        {
            get => m_SerialNumber;
            set => SetProperty(ref m_SerialNumber, value);
        }

        [JsonIgnore]
        public string PoNumber
        {
            get => m_PoNumber;
            set => SetProperty(ref m_PoNumber, value);
        }

        public string Tag
        {
            get => m_Tag;
            // The value is passed through StringUtils.Truncate with MaxTagLength (8) before
            // SetProperty, so the stored and compared value is Truncate's result, not the raw
            // input; UserSign, Message and Descriptor follow the same pattern with their own
            // limits.
            set => SetProperty(ref m_Tag, StringUtils.Truncate(value, MaxTagLength));
        }

        public string UserSign
        {
            get => m_UserSign;
            set => SetProperty(ref m_UserSign, StringUtils.Truncate(value, MaxUserSignLength));
        }

        public string Message
        {
            get => m_Message;
            set => SetProperty(ref m_Message, StringUtils.Truncate(value, MaxMessageLength)); //specification for message is to truncate the trailing characters, when characters are more than maximum length!
        }

        public string Descriptor
        {
            get => m_Descriptor;
            set => SetProperty(ref m_Descriptor, StringUtils.Truncate(value, MaxDescriptorLength));
        }

        /// <summary>
        /// yyyyMMdd in UTC
        /// </summary>
        public string ConfigurationDate
        {
            get => m_ConfigurationDate;
            set => SetProperty(ref m_ConfigurationDate, value);
        }

        [JsonIgnore]
        public long OperationalHours
        {
            get => m_OperationalHours;
            protected set => SetProperty(ref m_OperationalHours, value);
        }

        [JsonIgnore]
        public long ConfigurationCounter
        {
            get => m_ConfigurationCounter;
            protected set => SetProperty(ref m_ConfigurationCounter, value);
        }

        [JsonIgnore]
        public double AmbientTemperatureMax
        {
            get => m_AmbientTemperatureMax;
            protected set => SetProperty(ref m_AmbientTemperatureMax, value);
        }

        [JsonIgnore]
        public double AmbientTemperatureMin
        {
            get => m_AmbientTemperatureMin;
            protected set => SetProperty(ref m_AmbientTemperatureMin, value);
        }

        [JsonIgnore]
        public double AmbientTemperatureCurrent
        {
            get => m_AmbientTemperatureCurrent;
            protected set => SetProperty(ref m_AmbientTemperatureCurrent, value);
        }

        [JsonIgnore]
        public double LoopVoltage
        {
            get => m_LoopVoltage;
            protected set => SetProperty(ref m_LoopVoltage, value);
        }

        [JsonIgnore]
        public double LoopVoltageMax
        {
            get => m_LoopVoltageMax;
            protected set => SetProperty(ref m_LoopVoltageMax, value);
        }

        #endregion

        /// <summary>
        /// Display unit only; ranges stay stored in Kelvin, and Transmitter130RTD converts them
        /// with sensor.ConvertToUnit when building its protocol.
        /// </summary>
        public TemperatureUnit Unit { get; set; }

        /// <summary>
        /// Unlike most properties here, this setter does not use SetProperty, so it raises no
        /// change notification. When the code changes, it keeps the position of the current filter
        /// level rather than its value: FilterLevel is looked up in the old FilterLevels and the
        /// same index is taken from the new sensor's list. For example, with old levels {0.4, 0.9,
        /// 1.1} and FilterLevel 1.1, the index is 2 and the new list's third entry becomes
        /// FilterLevel.
        /// </summary>
        public byte SensorType
        {
            get => m_SensorType;
            set
            {
                // Setting the same code again returns at once and leaves FilterLevel untouched.
                if (m_SensorType == value)
                {
                    return;
                }

                var filterLevelIndex = 0;
                if (FilterLevels != null)
                    filterLevelIndex = Math.Max(Array.IndexOf(FilterLevels, FilterLevel), 0);
                m_SensorType = value;

                // SensorTypes must already be assigned when the code changes, which is why derived
                // constructors set the table before SensorType.
                var sensor = SensorTypes.FirstOrDefault(sensorType => sensorType.Type == m_SensorType);

                // With no matching entry, only the code changes and FilterLevels and FilterLevel
                // keep their old values. A match needs at least filterLevelIndex + 1 entries in
                // its list.
                if (sensor != null)
                {
                    FilterLevels = sensor.FilterLevels;
                    FilterLevel = FilterLevels[filterLevelIndex];
                }
            }
        }

        public bool IsErrorCorrectionEnabled
        {
            get => m_IsErrorCorrectionEnabled;
            set => SetProperty(ref m_IsErrorCorrectionEnabled, value);
        }

        public double ErrorCorrectionLower
        {
            get => m_ErrorCorrectionLower;
            set => SetProperty(ref m_ErrorCorrectionLower, value);
        }

        public double ErrorCorrectionUpper
        {
            get => m_ErrorCorrectionUpper;
            set => SetProperty(ref m_ErrorCorrectionUpper, value);
        }

        public double ErrorCorrectionMeasuredLower
        {
            get => m_ErrorCorrectionMeasuredLower;
            set => SetProperty(ref m_ErrorCorrectionMeasuredLower, value);
        }

        public double ErrorCorrectionMeasuredUpper
        {
            get => m_ErrorCorrectionMeasuredUpper;
            set => SetProperty(ref m_ErrorCorrectionMeasuredUpper, value);
        }

        [JsonIgnore]
        public bool IsSensorShortCircuitEnabled
        {
            get => m_IsSensorShortCircuitEnabled;
            set => SetProperty(ref m_IsSensorShortCircuitEnabled, value);
        }

        [JsonIgnore]
        public bool IsSensorShortCircuitSupported
        {
            get => m_IsSensorShortCircuitSupported;
            set => SetProperty(ref m_IsSensorShortCircuitSupported, value);
        }

        public ErrorIndication SensorBreak
        {
            get => m_SensorBreak;
            set => SetProperty(ref m_SensorBreak, value);
        }

        [JsonIgnore]
        public bool IsSensorBreakEnabled
        {
            get => m_IsSensorBreakEnabled;
            set => SetProperty(ref m_IsSensorBreakEnabled, value);
        }

        [JsonIgnore]
        public bool IsSensorBreakSupported
        {
            get => m_IsSensorBreakSupported;
            set => SetProperty(ref m_IsSensorBreakSupported, value);
        }

        public ErrorIndication SensorShortCircuit
        {
            get => m_SensorShortCircuit;
            set => SetProperty(ref m_SensorShortCircuit, value);
        }

        public double RangeLower
        {
            get => m_RangeLower;
            set => SetProperty(ref m_RangeLower, value);
        }

        public double RangeUpper
        {
            get => m_RangeUpper;
            set => SetProperty(ref m_RangeUpper, value);
        }
        /// <summary>
        /// Plain auto-properties like this one and the cold junction, PtX and loop span settings
        /// bypass SetProperty, so bound views are not notified when they change.
        /// </summary>
        public double WireResistance { get; set; }

        public ColdJunctionTemperatureType ColdJunctionTemperatureType { get; set; }

        public double FixedColdJunctionTemperature { get; set; }

        /// <summary>
        /// Resistance at 0 ° C in the case of RTD temperature sensors (only used with Pt10, Pt50, Pt100, Pt200, Pt500 and Pt1000 if there are different specifications of the IEC 60751
        /// </summary>
        public double PtXResistance { get; set; }

        public double SpanLowCurrentLoopValue { get; set; }

        public double SpanHighCurrentLoopValue { get; set; }

        public byte OutputInverted { get; set; }

        /// <summary>
        /// Expression-bodied, so each read returns the same constant; SetCvdDefaults is the only
        /// code here that copies them into the editable CvdA to CvdR0 properties.
        /// </summary>
        public double CvdADefault => 0.0039083;
        public double CvdBDefault => -0.000000577500;
        public double CvdCDefault => -0.00000000000418350;
        public double CvdR0Default => 100;

        /// <summary>
        /// Sets through the properties, so each of the four values raises its own change
        /// notification and can be used to revert user edits.
        /// </summary>
        public void SetCvdDefaults()
        {
            CvdA = CvdADefault;
            CvdB = CvdBDefault;
            CvdC = CvdCDefault;
            CvdR0 = CvdR0Default;
        }

        public double CvdA
        {
            get => m_CvdA;
            set => SetProperty(ref m_CvdA, value);
        }

        public double CvdB
        {
            get => m_CvdB;
            set => SetProperty(ref m_CvdB, value);
        }

        public double CvdC
        {
            get => m_CvdC;
            set => SetProperty(ref m_CvdC, value);
        }

        public double CvdR0
        {
            get => m_CvdR0;
            set => SetProperty(ref m_CvdR0, value);
        }

        public string HartLongTag
        {
            get => m_HartLongTag;
            set => SetProperty(ref m_HartLongTag, value);
        }

        public uint HartFinalAssemblyNumber
        {
            get => m_HartFinalAssemblyNumber;
            set => SetProperty(ref m_HartFinalAssemblyNumber, value);
        }

        [JsonIgnore]
        public uint HartSerialNumber
        {
            get => m_HartSerialNumber;
            set => SetProperty(ref m_HartSerialNumber, value);
        }

        public bool IsHartFixedCurrentMode
        {
            get => m_IsHartFixedCurrentMode;
            set => SetProperty(ref m_IsHartFixedCurrentMode, value);
        }

        /// <summary>
        /// polling address is in the range of 0 to 63
        /// </summary>
        public ushort HartPollingAddress
        {
            get => m_HartPollingAddress;
            set => SetProperty(ref m_HartPollingAddress, value);
        }

        /// <summary>
        /// Set to 5.0 by the constructor; nothing in this class checks ErrorCorrectionLower or
        /// ErrorCorrectionUpper against it.
        /// </summary>
        [JsonIgnore]
        public double MaxErrorCorrection { get; set; }

        public double FilterLevel
        {
            get => m_FilterLevel;
            set => SetProperty(ref m_FilterLevel, value);
        }

        [JsonIgnore]
        public bool IsAmbientTemperatureSupported { get; protected set; }

        [JsonIgnore]
        public bool IsOperationHoursSupported { get; protected set; }

        [JsonIgnore]
        public bool IsErrorCorrectionSupported { get; protected set; }

        [JsonIgnore]
        public bool IsLoopVoltageSupported { get; protected set; }

        /// <summary>
        /// A filter level for measurement averaging
        /// </summary>
        [JsonIgnore]
        public double[] FilterLevels { get; protected set; }

        /// <summary>
        /// The sensor types is a list of types a physical sensor device can have.
        /// </summary>
        [JsonIgnore]
        public SensorType[] SensorTypes { get; protected set; }

        [JsonIgnore]
        public bool IsCurrentLoopValueConfigurable { get; protected set; }

        [JsonIgnore]
        public bool IsHartSupported { get; protected set; }

        [JsonIgnore]
        public bool IsMessageAndDescriptorSupported { get; protected set; }

        [JsonIgnore]
        public bool IsResetToDefaultSupported { get; protected set; }

        [JsonIgnore]
        public bool IsPasswordSupported { get; protected set; }

        [JsonIgnore]
        public bool IsSimulationSupported { get; protected set; }

        [JsonIgnore]
        public ConnectionType[] SupportedConnectionTypes { get; protected set; }

        /// <summary>
        /// True when Bluetooth appears anywhere in SupportedConnectionTypes. Because derived
        /// constructors replace the array, Transmitter130RTD, which lists only Nfc, reports false
        /// here.
        /// </summary>
        [JsonIgnore]
        public bool IsBluetoothConnectionSupported
        {
            get
            {
                return SupportedConnectionTypes.Where(type => type == ConnectionType.Bluetooth).Any();
            }
        }

        [JsonIgnore]
        public bool IsNfcConnectionSupported
        {
            get
            {
                return SupportedConnectionTypes.Where(type => type == ConnectionType.Nfc).Any();
            }
        }

        public abstract void UpdateFromDeviceStatus(DeviceStatusData deviceStatus);

        public abstract void InitializeDeviceInfo(string deviceInfo);

        public abstract void InitializeBluetoothConfiguration(string configuration);

        /// <summary>
        /// The base returns an empty string; this and GetBluetoothIdentityConfiguration are meant
        /// to be overridden by types that build Bluetooth configuration strings.
        /// </summary>
        public virtual string GetBluetoothConfiguration()
        {
            return string.Empty;
        }

        public virtual string GetBluetoothIdentityConfiguration()
        {
            return string.Empty;
        }

        public abstract void InitializeNfcConfiguration(INfcDeviceConfiguration configuration);
        /// <summary>
        /// The base always throws NotSupportedException, so callers reach NFC writing only through
        /// types that override it.
        /// </summary>
        public virtual INfcDeviceConfiguration GetNfcConfigurationForWrite() {
            //this method has to be left virtual, since at the moment the transmitter130Current is not implementing it
            throw new NotSupportedException();
        }

        public abstract ConfigurationProtocol GetConfigurationProtocol();

        /// <summary>
        /// Returns a string of exactly numberOfCharacters: null or empty input becomes "", longer
        /// input is cut, shorter input is right-padded with spaces. For example, "ABC" with 5 gives
        /// "ABC  ", and "ABCDEFG" with 5 gives "ABCDE".
        /// </summary>
        protected string AddPaddingIfNeeded(string value, int numberOfCharacters)
        {
            if (string.IsNullOrEmpty(value)) value = "";
            if (value.Length == numberOfCharacters) return value;
            if (value.Length > numberOfCharacters) return value.Substring(0, numberOfCharacters);
            return value.PadRight(numberOfCharacters, ' ');
        }

        /// <summary>
        /// Encodes SensorBreak as 22000 for UpScale and 3550 otherwise; MapErrorIndication below
        /// maps 3550 back to DownScale and 22000 back to UpScale, so the two values round-trip.
        /// </summary>
        protected int SensorBreakValue
        {
            get
            {
                var value = 3550;
                if (SensorBreak == ErrorIndication.UpScale)
                {
                    value = 22000;
                }
                return value;
            }
        }

        protected int SensorShortCircuitValue
        {
            get
            {
                var value = 3550;
                if (SensorShortCircuit == ErrorIndication.UpScale)
                {
                    value = 22000;
                }
                return value;
            }
        }

        /// <summary>
        /// Any value up to and including 3550 counts as DownScale and anything above it as UpScale.
        /// </summary>
        protected ErrorIndication MapErrorIndication(double value)
        {
            if (value <= 3550) return ErrorIndication.DownScale;
            return ErrorIndication.UpScale;
        }

        /// <summary>
        /// Not virtual and always throws NotSupportedException, so a transmitter can never be
        /// updated from a companion device through this member.
        /// </summary>
        public void UpdateFromCompanionDevice(IDevice otherDevice)
        {
            throw new NotSupportedException();
        }

        #region Fields

        /// <summary>
        /// Limits applied by the Tag, Descriptor, Message and UserSign setters through
        /// StringUtils.Truncate.
        /// </summary>
        private const int MaxTagLength = 8;
        private const int MaxDescriptorLength = 16;
        private const int MaxMessageLength = 32;
        private const int MaxUserSignLength = 8;

        /// <summary>
        /// Public so code outside this class can format and parse ConfigurationDate the same way
        /// the constructor writes it.
        /// </summary>
        public const string DateFormat = "yyyyMMdd";

        /// <summary>
        /// Field separator of the Bluetooth configuration strings, the same as the command frames' Rx.
        /// </summary>
        public const char ConfigurationSeperator = BluetoothCommandInterface.Rx;

        private string m_ConfigurationDate;
        private string m_UserSign;
        private string m_Tag;
        private string m_Message;
        private string m_Descriptor;
        private string m_ProductId;
        private string m_Firmware;
        private string m_PoNumber;
        private string m_SerialNumber;
        private string m_HardwareVersion;
        private double m_AmbientTemperatureMax;
        private double m_AmbientTemperatureMin;
        private double m_AmbientTemperatureCurrent;
        private double m_LoopVoltage;
        private double m_LoopVoltageMax;
        private long m_OperationalHours;
        private long m_ConfigurationCounter;
        private bool m_IsErrorCorrectionEnabled;
        private double m_ErrorCorrectionUpper;
        private double m_ErrorCorrectionLower;
        private double m_ErrorCorrectionMeasuredUpper;
        private double m_ErrorCorrectionMeasuredLower;
        private ErrorIndication m_SensorShortCircuit;
        private ErrorIndication m_SensorBreak;
        private bool m_IsSensorShortCircuitEnabled;
        private bool m_IsSensorShortCircuitSupported;
        private bool m_IsSensorBreakEnabled;
        private bool m_IsSensorBreakSupported;
        private double m_RangeUpper;
        private double m_RangeLower;
        private double m_CvdA;
        private double m_CvdB;
        private double m_CvdC;
        private double m_CvdR0;
        private byte m_SensorType;
        private double m_FilterLevel;
        private uint m_HartFinalAssemblyNumber;
        private bool m_IsHartFixedCurrentMode;
        private uint m_HartSerialNumber;
        private string m_HartLongTag;
        private ushort m_HartPollingAddress;

        #endregion
    }
}
