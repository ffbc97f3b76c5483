/*
 * Models an SC1805 indicator as a bindable settings object that can be built from an NFC
 * configuration image, edited, and turned back into an image for writing. SC1805.NfcConfiguration
 * reads one byte stream in a fixed order (header, user block, factory block), and the user and
 * factory blocks each check their own CRC section. When writing, it emits only the header and the
 * user block. GetNfcConfigurationForWrite builds a fresh image from the editable properties and
 * relies on UpdateFromTransmitter to bring in the device-owned fields. TransmitterDataEquals later
 * compares a read-back image against the user fields. UpdateFromCompanionDevice derives the
 * display span and decimals from a linked transmitter's range, and the second namespace adds small
 * data holders for read results and printable protocols.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MineTra.Data;
using MineTra.Devices;
using MineTra.Devices.Indicators.SC1805;
using MineTra.Transmitters;
using MineTra.Transmitters.Nfc;
using MineTra.Utilities;
using MineTra.ViewModels;
using Newtonsoft.Json;

namespace MineTra.Indicators
{
    /// <summary>
    /// Properties go through SetProperty from BaseViewModel. Those marked JsonIgnore (factory
    /// identity, header statistics, capability flags and the formatted ranges) are left out of
    /// Json.NET output, so the serialized form carries mainly the user-editable settings.
    /// </summary>
    public class IndicatorSC1805 : BaseViewModel, IDevice
    {

        [JsonIgnore] public DeviceMetadata Metadata { get; set; }

        [JsonIgnore] public bool IsBluetoothConnectionSupported => false;

        [JsonIgnore] public bool IsNfcConnectionSupported => true;

        #region Verbindungsmöglichkeiten

        [JsonIgnore] public bool IsErrorCorrectionSupported => false;

        public string GetBluetoothConfiguration()
        {
            // Not supported for Bluetooth.
            throw new NotImplementedException();
        }

        public string GetBluetoothIdentityConfiguration()
        {
            // Not supported for Bluetooth.
            throw new NotImplementedException();
        }

        #endregion

        #region Links von Transmittern

        /// <summary>
        /// Tries the bands from narrowest to widest, so the first band containing the value decides
        /// the count. For example, 5.5 gives 3, 50 gives 2, -15 gives 2, -150 gives 1 and 1500
        /// gives 0. A value outside -1999..9999, such as 12000 or -2500, throws.
        /// </summary>
        private int GetMaxDecimals(double value)
        {
            if (value >= -1.999 && value <= 9.999) return 3;
            if (value >= -19.99 && value <= 99.99) return 2;
            if (value >= -199.9 && value <= 999.9) return 1;
            if (value >= -1999 && value <= 9999) return 0;
            throw new Exception("Not possible to show Number.");
        }

        /// <summary>
        /// Turns a real value into the fixed-point short used by SpanHigh and SpanLow. For example,
        /// 37.5 with 1 decimal becomes 375. Math.Round uses its default midpoint rule, so 0.25 with
        /// 1 decimal gives 2.5, which rounds to 2.
        /// </summary>
        private short GetScaledSpanValue(double value, int decimals)
        {
            var factor = Math.Pow(10, decimals);
            var scaledValue = value * factor;
            return (short) Math.Round(scaledValue);
        }

        /// <summary>
        /// Decimals are chosen from the range returned by Namur43.GetNamurRange, not from the raw
        /// range. Each end gets its own count and the smaller count wins, so both ends fit. For
        /// example, ends giving 3 and 2 yield 2.
        /// </summary>
        private int GetDecimalsByNamur43(bool inverted, double rangeLower, double rangeUpper)
        {
            var (namurRangeLower, namurRangeUpper) = Namur43.GetNamurRange(inverted, rangeLower, rangeUpper);

            var decCntLower = GetMaxDecimals(namurRangeLower);
            var decCntUpper = GetMaxDecimals(namurRangeUpper);

            return Math.Min(decCntLower, decCntUpper);
        }

        /// <summary>
        /// Only a Transmitter changes anything; any other device is ignored. First throws if no
        /// entry in SensorTypes matches the transmitter's SensorType. Both range ends are converted
        /// to the transmitter's unit before the decimals are chosen and scaled. If the chosen count
        /// is 1, a range of 0..150 becomes SpanLow 0 and SpanHigh 1500.
        /// </summary>
        public void UpdateFromCompanionDevice(IDevice otherDevice)
        {
            if (otherDevice is Transmitter transmitter)
            {
                var sensorType = transmitter.SensorTypes.First(x => x.Type == transmitter.SensorType);

                var rangeUpper = sensorType.ConvertToUnit(transmitter.RangeUpper, transmitter.Unit);
                var rangeLower = sensorType.ConvertToUnit(transmitter.RangeLower, transmitter.Unit);

                var decimals = GetDecimalsByNamur43(transmitter.OutputInverted != 0, rangeLower, rangeUpper);

                Decimals = (byte) decimals;
                SpanHigh = GetScaledSpanValue(rangeUpper, decimals);
                SpanLow = GetScaledSpanValue(rangeLower, decimals);
            }
        }

        #endregion

        #region Properties HART Factory

        /// <summary>
        /// Factory identity fields are filled only by the constructors from the configuration's
        /// Factory block. They are never written back by GetNfcConfigurationForWrite.
        /// </summary>
        private string m_ProductId;
        [JsonIgnore] public string ProductId
        {
            get => m_ProductId; set => SetProperty(ref m_ProductId, value);
        }

        private string m_Firmware;
        [JsonIgnore] public string FirmwareVersion { get => m_Firmware; set => SetProperty(ref m_Firmware, value); }

        private string m_PoNumber = "";
        [JsonIgnore] public string PoNumber { get => m_PoNumber; set => SetProperty(ref m_PoNumber, value); }

        private string m_SerialNumber;
        [JsonIgnore] public string SerialNumber { get => m_SerialNumber; set => SetProperty(ref m_SerialNumber, value); }

        private string m_HardwareVersion;
        [JsonIgnore] public string HardwareVersion { get => m_HardwareVersion; set => SetProperty(ref m_HardwareVersion, value); }

        #endregion

        #region Properties Hart User

        /// <summary>
        /// The length limits match the fixed field widths in NfcUserConfig.Write: Tag 8, UserSign
        /// 8, Message 32 and Descriptor 16 bytes. Each setter truncates to its limit, so a longer
        /// entry is cut rather than rejected.
        /// </summary>
        public readonly int MaxTagLength = 8;

        private string m_Tag;
        public string Tag
        {
            get => m_Tag;
            set => SetProperty(ref m_Tag, StringUtils.Truncate(value, MaxTagLength));
        }

        public readonly int MaxUserSignLength = 8;

        private string m_UserSign;
        public string UserSign
        {
            get => m_UserSign;
            set => SetProperty(ref m_UserSign, StringUtils.Truncate(value, MaxUserSignLength));
        }

        public readonly int MaxMessageLength = 32;

        private string m_Message;
        public string Message { get => m_Message; set => SetProperty(ref m_Message, StringUtils.Truncate(value, MaxMessageLength)); }

        public readonly int MaxDescriptorLength = 16;

        private string m_Descriptor;
        public string Descriptor { get => m_Descriptor; set => SetProperty(ref m_Descriptor, StringUtils.Truncate(value, MaxDescriptorLength)); }

        /// <summary>
        /// The constructors fill this as "yyyyMMdd" text. NfcUserConfig turns it into and out of
        /// three bytes through HartDate.
        /// </summary>
        private string m_ConfigurationDate;
        public string ConfigurationDate { get => m_ConfigurationDate; set => SetProperty(ref m_ConfigurationDate, value); }

        /// <summary>
        /// The header and runtime values below have protected setters and are set only by the
        /// constructors in this class. They are shown but never written to the device.
        /// </summary>
        private long m_OperationalHours;
        [JsonIgnore] public long OperationalHours
        {
            get => m_OperationalHours;
            protected set => SetProperty(ref m_OperationalHours, value);
        }

        private long m_ConfigurationCounter;
        [JsonIgnore] public long ConfigurationCounter
        {
            get => m_ConfigurationCounter;
            protected set => SetProperty(ref m_ConfigurationCounter, value);
        }

        private double m_AmbientTemperatureMax;
        [JsonIgnore] public double AmbientTemperatureMax
        {
            get => m_AmbientTemperatureMax;
            protected set => SetProperty(ref m_AmbientTemperatureMax, value);
        }

        private double m_AmbientTemperatureMin;
        [JsonIgnore] public double AmbientTemperatureMin
        {
            get => m_AmbientTemperatureMin;
            protected set => SetProperty(ref m_AmbientTemperatureMin, value);
        }

        private double m_AmbientTemperatureCurrent;
        [JsonIgnore] public double AmbientTemperatureCurrent
        {
            get => m_AmbientTemperatureCurrent;
            protected set => SetProperty(ref m_AmbientTemperatureCurrent, value);
        }

        private double m_LoopVoltage;
        [JsonIgnore] public  double LoopVoltage
        {
            get => m_LoopVoltage;
            protected set => SetProperty(ref m_LoopVoltage, value);
        }

        private double m_LoopVoltageMax;
        [JsonIgnore] public double LoopVoltageMax
        {
            get => m_LoopVoltageMax;
            protected set => SetProperty(ref m_LoopVoltageMax, value);
        }


        #endregion

        #region Properties for Indicator

        /// <summary>
        /// Unit is serialized but not used by the NFC conversion in this class.
        /// </summary>
        public TemperatureUnit Unit { get; set; }

        /// <summary>
        /// SpanHigh and SpanLow are fixed-point values: the shown value is the span divided by
        /// 10^Decimals. For example, 1000 with Decimals 1 shows 100.0.
        /// </summary>
        private short m_SpanHigh;

        public short SpanHigh
        {
            get => m_SpanHigh;
            set => SetProperty(ref m_SpanHigh, value);
        }

        private short m_SpanLow;

        public short SpanLow
        {
            get => m_SpanLow;
            set => SetProperty(ref m_SpanLow, value);
        }

        private byte m_Decimals;

        public byte Decimals
        {
            get => m_Decimals;
            set => SetProperty(ref m_Decimals, value);
        }

        private byte m_UpdateInterval;

        public byte UpdateInterval {
            get => m_UpdateInterval;
            set => SetProperty(ref m_UpdateInterval, value);
        }

        private BackLightMode m_BackLightMode;

        public BackLightMode BackLightMode
        {
            get => m_BackLightMode;
            set => SetProperty(ref m_BackLightMode, value);
        }

        private byte m_FilterLevelIndex;

        public byte FilterLevelIndex
        {
            get => m_FilterLevelIndex;
            set => SetProperty(ref m_FilterLevelIndex, value);
        }

        #endregion

        /// <summary>
        /// With this constructor, fields keep their CLR defaults: null strings, zero spans and a
        /// null Metadata. The metadata constructor chains here and then sets real defaults.
        /// </summary>
        public IndicatorSC1805()
        {
        }

        #region Properties for Error Correction

        /// <summary>
        /// Recomputed on every read from the current span and Decimals, so these strings never go
        /// stale.
        /// </summary>
        [JsonIgnore] public string RangeUpper => GetScaleRange(SpanHigh, Decimals);

        [JsonIgnore] public string RangeLower => GetScaleRange(SpanLow, Decimals);

        /// <summary>
        /// The pair is loaded from the user block's CurrenSpanHigh and CurrenSpanLow and defaults
        /// to 20000 and 4000.
        /// </summary>
        private ushort m_SystemErrorCorrectionHigh;

        public ushort SystemErrorCorrectionHigh
        {
            get => m_SystemErrorCorrectionHigh;
            set => SetProperty(ref m_SystemErrorCorrectionHigh, value);
        }

        private ushort m_SystemErrorCorrectionLow;

        public ushort SystemErrorCorrectionLow
        {
            get => m_SystemErrorCorrectionLow;
            set => SetProperty(ref m_SystemErrorCorrectionLow, value);
        }

        /// <summary>
        /// The short is cast to float and divided by 10^decimals. It is then formatted with
        /// GetDecimalsFormat, which reads the Decimals property rather than the parameter; both
        /// callers pass Decimals. The comma replacement means a culture with a decimal comma still
        /// gives a point. For example, SpanLow -50 with Decimals 1 gives "-5.0".
        /// </summary>
        private string GetScaleRange(short value, int decimals)
        {
            var valDouble = (float) value / Math.Pow(10, decimals);
            var result = valDouble.ToString(GetDecimalsFormat());

            return result.Replace(",", ".");
        }

        /// <summary>
        /// Decimals of 0 or above 3 fall to "0", which shows no fraction and rounds the value to a
        /// whole number.
        /// </summary>
        private string GetDecimalsFormat()
        {
            switch (Decimals)
            {
                case 1: return "0.0";
                case 2: return "0.00";
                case 3: return "0.000";
                default: return "0";
            }
        }

        #endregion

        #region Appliers for Device Configurations

        /// <summary>
        /// Chains to the metadata constructor first, so its defaults are in place. This body then
        /// overwrites almost every field with values from the image. The tag is upper-cased here,
        /// while GetNfcConfigurationForWrite lower-cases it for the device. The user strings go
        /// through the truncating setters.
        /// </summary>
        public IndicatorSC1805(SC1805.NfcConfiguration configuration, DeviceMetadata deviceMetadata) : this(deviceMetadata) {
            ProductId = configuration.Factory.ProductId;
            FirmwareVersion = configuration.Factory.FirmwareVersion;
            PoNumber = configuration.Factory.ProductionOrder;
            SerialNumber = configuration.Factory.SerialNumber;
            HardwareVersion = configuration.Factory.HardwareRevision;
            Tag = configuration.User.Tag.ToUpper();
            UserSign = configuration.User.UserSign;
            Message = configuration.User.Message;
            Descriptor = configuration.User.Descriptor;
            ConfigurationDate = configuration.User.ConfigurationDate;

            SystemErrorCorrectionHigh = configuration.User.CurrenSpanHigh;
            SystemErrorCorrectionLow = configuration.User.CurrenSpanLow;

            OperationalHours = configuration.Header.OperationalHours;
            ConfigurationCounter = configuration.User.ConfigCounter;
            AmbientTemperatureMax = configuration.Header.AmbientTemperatureMax;
            AmbientTemperatureMin = configuration.Header.AmbientTemperatureMin;
            LoopVoltageMax = configuration.Header.LoopVoltageMax;
            // The current temperature and loop voltage are not taken from the header. They get the
            // same fixed values as the metadata constructor.
            AmbientTemperatureCurrent = 293.15;
            LoopVoltage = 0;


            SpanHigh = configuration.User.SpanHigh;
            SpanLow = configuration.User.SpanLow;
            Decimals = configuration.User.Decimals;
            UpdateInterval = configuration.User.UpdateInterval;
            // A C# enum cast does not check the value, so a byte with no named BackLightMode is
            // kept as an unnamed enum value.
            BackLightMode = (BackLightMode) configuration.User.BackligtMode;
            FilterLevelIndex = configuration.User.FilterLevelIndex;
        }


        /// <summary>
        /// Defaults give a shown range of "0.0" to "100.0" (spans 0 and 1000 with 1 decimal).
        /// ConfigurationDate is today's local date.
        /// </summary>
        public IndicatorSC1805(DeviceMetadata deviceMetadata) : this() {
            Metadata = deviceMetadata;
            ConfigurationDate = DateTime.Now.ToString("yyyyMMdd");
            ConfigurationCounter = 0;

            FirmwareVersion = "";
            PoNumber = "";
            SerialNumber = "";
            HardwareVersion = "";

            Tag = "";
            UserSign = "";
            Message = "";
            Descriptor = "";
            ConfigurationDate = DateTime.Now.ToString("yyyyMMdd");

            OperationalHours = 0;
            ConfigurationCounter = 0;
            AmbientTemperatureMax = 293.15;
            AmbientTemperatureMin = 293.15;
            LoopVoltageMax = 0;
            AmbientTemperatureCurrent = 293.15;
            LoopVoltage = 0;


            SpanHigh = 1000;
            SpanLow = 0;
            Decimals = 1;
            UpdateInterval = 0;
            BackLightMode = BackLightMode.BacklightDynamic;
            FilterLevelIndex = 1;

            SystemErrorCorrectionHigh = 20000;
            SystemErrorCorrectionLow = 4000;
        }

        /// <summary>
        /// Builds the printable key/value list in a fixed order. Metadata must be set; after the
        /// parameterless constructor it is null and Metadata.Name throws. Null values become ""
        /// inside ConfigurationProtocolField. The protocol's own date uses the "yyyy-MM-dd" format,
        /// unlike the stored "yyyyMMdd" ConfigurationDate.
        /// </summary>
        public ConfigurationProtocol GetConfigurationProtocol() {
            var fields = new List<ConfigurationProtocolField>();
            fields.Add(new ConfigurationProtocolField("Transmitter",Metadata.Name));
            fields.Add(new ConfigurationProtocolField("Tag", Tag));
            fields.Add(new ConfigurationProtocolField("Descriptor", Descriptor));
            fields.Add(new ConfigurationProtocolField("Message", Message));
            fields.Add(new ConfigurationProtocolField("Lower range value", RangeLower));
            fields.Add(new ConfigurationProtocolField("Upper range value", RangeUpper));
            fields.Add(new ConfigurationProtocolField("Serial number", SerialNumber));
            fields.Add(new ConfigurationProtocolField("Configuration Counter", $"{ConfigurationCounter}"));
            fields.Add(new ConfigurationProtocolField("Signature", UserSign));
            fields.Add(new ConfigurationProtocolField("Configuration Date", ConfigurationDate));

            return new ConfigurationProtocol(
                title: "Protocol",
                date: DateTime.Now.ToString("yyyy-MM-dd"),
                fields: fields.ToArray()
            );
        }

        /// <summary>
        /// The configuration date is stamped with the time of writing, not with the stored
        /// ConfigurationDate. The counter, the temperature unit and the filter fields are left at
        /// their defaults here; UpdateFromTransmitter copies them from the configuration read from
        /// the device.
        /// </summary>
        public INfcDeviceConfiguration GetNfcConfigurationForWrite()
        {
            // A new NfcConfiguration starts with empty header, user and factory objects. Fields
            // not assigned below keep their defaults.
            var nfcConfiguration = new SC1805.NfcConfiguration();
            // NfcConfiguration.ManufactureId reads this value back from the header, so it marks
            // the image as SC1805.
            nfcConfiguration.Header.ManufactureId = "SC1805";
            nfcConfiguration.Header.SetWriteCommand("", "");

            // The tag goes to the device lower-case; the reading constructor upper-cases it again
            // for display.
            nfcConfiguration.User.Tag = Tag.ToLower();
            nfcConfiguration.User.UserSign = UserSign;
            nfcConfiguration.User.Message = Message;
            nfcConfiguration.User.Descriptor = Descriptor;
            nfcConfiguration.User.ConfigurationDate = DateTime.Now.ToString("yyyyMMdd");
            // Fixed values are written here rather than SystemErrorCorrectionHigh and Low.
            // UpdateFromTransmitter then replaces them with the values read from the device.
            nfcConfiguration.User.CurrenSpanHigh = 20000;
            nfcConfiguration.User.CurrenSpanLow = 4000;
            nfcConfiguration.User.SpanHigh = SpanHigh;
            nfcConfiguration.User.SpanLow = SpanLow;
            nfcConfiguration.User.Decimals = Decimals;

            nfcConfiguration.User.UpdateInterval = UpdateInterval;
            // The enum is cast back to the raw byte that the reading constructor cast from.
            nfcConfiguration.User.BackligtMode = (byte)BackLightMode;

            nfcConfiguration.User.FilterLevelIndex = FilterLevelIndex;

            return nfcConfiguration;
        }

        public void UpdateFromDeviceStatus(DeviceStatusData deviceStatusData)
        {
            throw new NotImplementedException();
        }
        #endregion
    }

    namespace SC1805
    {

        /// <summary>
        /// An image is read as header, user block, factory block from a single reader. Because the
        /// sections are consumed one after another, the constructor order must match the byte
        /// layout.
        /// </summary>
        public class NfcConfiguration : INfcDeviceConfiguration
        {
            public string ManufactureId => Header.ManufactureId;

            public NfcHeader Header { get; private set; }

            public NfcUserConfig User { get; private set; }

            public NfcFactoryConfig Factory { get; private set; }

            public NfcConfiguration()
            {
                Header = new NfcHeader();
                User = new NfcUserConfig();
                Factory = new NfcFactoryConfig();
            }

            /// <summary>
            /// A CRC mismatch in the user or factory block throws InvalidOperationException, and no
            /// configuration is produced.
            /// </summary>
            public NfcConfiguration(byte[] configurationData)
            {
                using (var reader = new ByteReader(configurationData))
                {
                    Header = new NfcHeader(reader);
                    User = new NfcUserConfig(reader);
                    Factory = new NfcFactoryConfig(reader);
                }
            }

            /// <summary>
            /// Parses only the header and user block and reuses the given factory object, so no
            /// bytes after the user block are read or CRC-checked.
            /// </summary>
            public NfcConfiguration(byte[] configurationData, NfcFactoryConfig factory)
            {
                using (var reader = new ByteReader(configurationData))
                {
                    Header = new NfcHeader(reader);
                    User = new NfcUserConfig(reader);
                    Factory = factory;
                }
            }

            /// <summary>
            /// Either the header's flag or the write-protect bit in the user block's mode byte
            /// makes the whole configuration count as not writable.
            /// </summary>
            public bool IsWriteDisabled => Header.IsWriteDisabled || User.IsWriteDisabled;

            public void SetResetToDefaultCommand(string password)
            {
            }

            public void SetWriteCommand(string password, string newPassword = null)
            {
                Header.SetWriteCommand(password, newPassword);
            }

            /// <summary>
            /// Emits the header and user block only; the factory block is never serialized. The
            /// layout matches the first two steps of the reading constructor, so these bytes can be
            /// parsed again with the factory-reusing constructor. blankHeader is passed on to the
            /// header writer.
            /// </summary>
            public byte[] ToArray(bool blankHeader = false)
            {
                using (var writer = new ByteWriter())
                {
                    Header.Write(writer, blankHeader);
                    User.Write(writer);
                    return writer.ToArray();
                }
            }

            /// <summary>
            /// Parses the read-back bytes with this object's Factory, so only header and user data
            /// are taken from them. Only the user-editable fields are compared. A read-back that
            /// differs in counter, date, temperature unit, current span or spike and noise settings
            /// still counts as equal. A user CRC failure in the bytes throws instead of returning
            /// false.
            /// </summary>
            public bool TransmitterDataEquals(byte[] configurationData)
            {
                var other = new NfcConfiguration(configurationData, Factory);
                var equalUtil = new Devices.Utilities.EqualUtil();

                equalUtil.AddCheck(User.Tag, other.User.Tag, true);
                equalUtil.AddCheck(User.UserSign, other.User.UserSign, true);
                equalUtil.AddCheck(User.Message, other.User.Message, true);
                equalUtil.AddCheck(User.Descriptor, other.User.Descriptor, true);
                equalUtil.AddCheck(User.UpdateInterval, other.User.UpdateInterval);
                equalUtil.AddCheck(User.SpanHigh, other.User.SpanHigh);
                equalUtil.AddCheck(User.SpanLow, other.User.SpanLow);
                equalUtil.AddCheck(User.Decimals, other.User.Decimals);
                equalUtil.AddCheck(User.BackligtMode, other.User.BackligtMode);
                equalUtil.AddCheck(User.FilterLevelIndex, other.User.FilterLevelIndex);

                return equalUtil.IsEqual;
            }

            /// <summary>
            /// The cast throws if the configuration comes from another device type. The counter is
            /// taken from the device and raised by one. The temperature unit, calibration and
            /// filter values this class does not edit are carried over so that writing does not
            /// overwrite them.
            /// </summary>
            public void UpdateFromTransmitter(INfcDeviceConfiguration otherConfig)
            {
                var cfg = (NfcConfiguration) otherConfig;

                // In the default unchecked context, a counter at uint.MaxValue wraps to 0.
                User.ConfigCounter = cfg.User.ConfigCounter + 1;
                User.SystemTemperatureUnit = cfg.User.SystemTemperatureUnit;
                User.CurrenSpanLow = cfg.User.CurrenSpanLow;
                User.CurrenSpanHigh = cfg.User.CurrenSpanHigh;
                User.IsSpikeFilterEnabled = cfg.User.IsSpikeFilterEnabled;
                User.SpikeFilterValue = cfg.User.SpikeFilterValue;
                User.HighNoiseEnviroment = cfg.User.HighNoiseEnviroment;
            }
        }

        /// <summary>
        /// Parsed only; with no Write method here, factory data is never sent back. Features is a
        /// uint but is filled from a single byte.
        /// </summary>
        public class NfcFactoryConfig
        {
            public uint ConfigCounter { get; set; }
            public uint FirmwareCrc { get; set; }
            public byte CalibrationStatus { get; set; }
            public byte CalibrationStation { get; set; }
            public string CalibrationDate { get; set; }
            public string ProductId { get; set; }
            public string HardwareRevision { get; set; }
            public string SerialNumber { get; set; }
            public string ProductionOrder { get; set; }
            public string AssemblyNumber { get; set; }
            public ushort PrivateLabelCode { get; set; }
            public uint Features { get; set; }
            public string FirmwareVersion { get; set; }

            public NfcFactoryConfig() { }

            public NfcFactoryConfig(ByteReader reader)
            {
                // The CRC section starts before the stored size word, so that word is counted
                // inside the checked range.
                reader.BeginCrcSection();

                var size = reader.ReadUint16();

                ConfigCounter = reader.ReadUint32();
                FirmwareCrc = reader.ReadUint32();
                CalibrationStatus = reader.ReadByte();
                CalibrationStation = reader.ReadByte();

                var year = reader.ReadByte();
                var month = reader.ReadByte();
                var day = reader.ReadByte();
                // The year byte is an offset from 1900. For example, year 123, month 5, day 7
                // gives "20230507".
                CalibrationDate = $"{year + 1900:0000}{month:00}{day:00}";

                // Each text field has a fixed width, and Trim drops the surrounding white space.
                // Together, the fields read inside this CRC section span 160 bytes.
                ProductId = reader.ReadASCIIString(11).Trim();
                HardwareRevision = reader.ReadASCIIString(2).Trim();
                SerialNumber = reader.ReadASCIIString(16).Trim();
                ProductionOrder = reader.ReadASCIIString(10).Trim();
                AssemblyNumber = reader.ReadASCIIString(10).Trim();

                PrivateLabelCode = reader.ReadUint16();
                Features = reader.ReadByte();
                FirmwareVersion = reader.ReadASCIIString(11).Trim();

                // Bytes not mapped to properties are still read, so the reader reaches the end of
                // the section before EndCrcSection checks it.
                reader.ReadBytes(16);

                reader.ReadBytes(14);
                reader.ReadBytes(14);
                reader.ReadBytes(38);

                var isValid = reader.EndCrcSection();
                if (!isValid)
                {
                    // This aborts the enclosing NfcConfiguration constructor, so a bad factory
                    // block rejects the whole image.
                    throw new InvalidOperationException("Factory CRC incorrect");
                }
            }
        }

        /// <summary>
        /// Wraps a ConfigurationHeader. It exposes the header's statistics read-only, lets only
        /// ManufactureId be set, and writes the header through the wrapped object.
        /// </summary>
        public class NfcHeader
        {
            private ConfigurationHeader m_header;

            public byte Version => m_header.Version;

            public string ManufactureId { get => m_header.ManufactureId; set => m_header.ManufactureId = value; }

            public ushort AmbientTemperatureMax => m_header.AmbientTemperatureMax;

            public ushort AmbientTemperatureMin => m_header.AmbientTemperatureMin;

            public byte LoopVoltageMax => m_header.LoopVoltageMax;

            public uint OperationalHours => m_header.OperationalHours;

            public bool IsWriteDisabled => m_header.IsWriteDisabled;

            public byte Command => m_header.Command;

            public byte[] CommandArgument => m_header.CommandArgument;

            public void SetWriteCommand(string password, string newpassword)
            {
                m_header.SetWriteCommand("", "");
            }

            public NfcHeader()
            {
                m_header = new ConfigurationHeader();
            }

            public NfcHeader(ByteReader reader)
            {
                m_header = new ConfigurationHeader(reader);
            }

            /// <summary>
            /// The other header is serialized unblanked and parsed into a new ConfigurationHeader.
            /// m_header is therefore updated from a separate object rebuilt from bytes, not from
            /// the other header's own instance.
            /// </summary>
            public void UpdateFromTransmitter(NfcHeader header)
            {
                var reader = new ByteReader(header.ToArray(false));
                var newHeader = new ConfigurationHeader(reader);

                m_header.UpdateFromTransmitter(newHeader);
            }

            public void Write(ByteWriter writer, bool blankHeader)
            {
                m_header.Write(writer, blankHeader);
            }

            public byte[] ToArray(bool blankHeader)
            {
                using (var writer = new ByteWriter())
                {
                    m_header.Write(writer, blankHeader);
                    return writer.ToArray();
                }
            }
        }

        /// <summary>
        /// Maps the CRC-checked user block. The reading constructor and Write walk the same
        /// fixed-width fields in the same order, 140 bytes from the size word through the trailing
        /// padding, so a read then write keeps every field in place.
        /// </summary>
        public class NfcUserConfig
        {
            public uint ConfigCounter { get; set; }
            public string Tag { get; set; }
            public string Message { get; set; }
            public string Descriptor { get; set; }
            public string UserSign { get; set; }
            public string ConfigurationDate { get; set; }
            public TemperatureUnit SystemTemperatureUnit { get; set; }

            public byte UpdateInterval { get; set; }
            public byte Spare { get; set; }
            public byte BackligtMode { get; set; }
            public byte Decimals { get; set; }
            public short SpanHigh { get; set; }
            public short SpanLow { get; set; }
            public ushort CurrenSpanHigh { get; set; }
            public ushort CurrenSpanLow { get; set; }
            public byte FilterLevelIndex { get; set; }
            public bool IsSpikeFilterEnabled { get; set; }
            public ushort SpikeFilterValue { get; set; }
            public bool HighNoiseEnviroment { get; set; }

            /// <summary>
            /// Only bit 0 of the mode byte is interpreted; any other bits are ignored when reading.
            /// For example, 0x03 still means write-protected.
            /// </summary>
            [Flags]
            private enum NfcModeFlags
            {
                WriteProtected = 1
            }

            public bool IsWriteDisabled { get; set; }

            public NfcUserConfig() { }

            public NfcUserConfig(ByteReader reader)
            {
                reader.BeginCrcSection();

                var size = reader.ReadUint16();
                ConfigCounter = reader.ReadUint32();
                // These 8 bytes are read and dropped. Write fills the same position with an empty
                // 8-byte ASCII field.
                var magic = reader.ReadBytes(8);
                Tag = reader.ReadASCIIString(8).Trim();
                Message = reader.ReadASCIIString(32).Trim();
                Descriptor = reader.ReadASCIIString(16).Trim();
                UserSign = reader.ReadASCIIString(8).Trim();

                var year = reader.ReadByte();
                var month = reader.ReadByte();
                var day = reader.ReadByte();
                ConfigurationDate = HartDate.FromBinaryDate(year, month, day);

                // The unit byte is cast without checking, so an unknown value stays as an unnamed
                // TemperatureUnit.
                SystemTemperatureUnit = (TemperatureUnit) reader.ReadByte();

                var mode = (NfcModeFlags) reader.ReadByte();
                IsWriteDisabled = mode.HasFlag(NfcModeFlags.WriteProtected);

                UpdateInterval = reader.ReadByte();
                // Spare is kept after reading, but Write emits 0 at this position.
                Spare = reader.ReadByte();
                BackligtMode = reader.ReadByte();
                Decimals = reader.ReadByte();
                SpanHigh = reader.ReadInt16();
                SpanLow = reader.ReadInt16();
                CurrenSpanHigh = reader.ReadUint16();
                CurrenSpanLow = reader.ReadUint16();
                FilterLevelIndex = reader.ReadByte();
                // Any non-zero byte reads as true; Write normalizes true to 1.
                IsSpikeFilterEnabled = reader.ReadByte() != 0;
                SpikeFilterValue = reader.ReadUint16();
                HighNoiseEnviroment = reader.ReadByte() != 0;

                // The trailing 40 bytes are consumed so the CRC section ends at the right place.
                // Write emits a 40-byte empty string there.
                var unused = reader.ReadBytes(40);

                var isValid = reader.EndCrcSection();
                if (!isValid)
                {
                    throw new InvalidOperationException("User CRC incorrect");
                }
            }

            /// <summary>
            /// Every field is fixed width, so the size word is the constant 144 whatever the
            /// strings contain. A string longer than its width depends on WriteASCIIString's
            /// handling; the indicator's setters already truncate Tag, UserSign, Message and
            /// Descriptor.
            /// </summary>
            public void Write(ByteWriter writer)
            {
                ushort size = 144;

                writer.BeginCrcSection();
                writer.WriteUint16(size);
                writer.WriteUint32(ConfigCounter);
                writer.WriteASCIIString("", 8);
                writer.WriteASCIIString(Tag, 8);
                writer.WriteASCIIString(Message, 32);
                writer.WriteASCIIString(Descriptor, 16);
                writer.WriteASCIIString(UserSign, 8);

                (var year, var month, var day) = HartDate.ToBinaryDate(ConfigurationDate);
                writer.WriteByte(year);
                writer.WriteByte(month);
                writer.WriteByte(day);
                writer.WriteByte((byte) SystemTemperatureUnit);
                // The mode byte is written as 0, so the written image never has the write-protect
                // bit set in the user block.
                writer.WriteByte(0);
                writer.WriteByte(UpdateInterval);
                writer.WriteByte(0);
                writer.WriteByte(BackligtMode);
                writer.WriteByte(Decimals);
                writer.WriteInt16(SpanHigh);
                writer.WriteInt16(SpanLow);
                writer.WriteUint16(CurrenSpanHigh);
                writer.WriteUint16(CurrenSpanLow);
                writer.WriteByte(FilterLevelIndex);
                writer.WriteByte((byte) (IsSpikeFilterEnabled ? 1 : 0));
                writer.WriteUint16(SpikeFilterValue);
                writer.WriteByte((byte) (HighNoiseEnviroment ? 1 : 0));
                writer.WriteASCIIString("", 40);
                writer.EndCrcSection();
            }
        }
    }
}


namespace MineTra.Transmitters
{
    /// <summary>
    /// Both values are set once in the constructor; the private setters keep them fixed afterwards.
    /// </summary>
    public class NfcReadConfigurationResult
    {
        public NfcReadConfigurationResult(INfcDeviceConfiguration configuration, bool isDataCurrent)
        {
            Configuration = configuration;
            IsDataCurrent = isDataCurrent;
        }

        public INfcDeviceConfiguration Configuration { get; private set; }

        public bool IsDataCurrent { get; private set; }
    }

    /// <summary>
    /// A null value is stored as "", so consumers can print Value without a null check. The key is
    /// stored as given.
    /// </summary>
    public class ConfigurationProtocolField
    {
        public ConfigurationProtocolField(string key, string value)
        {
            Key = key;
            Value = value ?? "";
        }

        public string Key { get; }
        public string Value { get; }
    }

    /// <summary>
    /// The fields array is kept by reference, not copied, so later changes to the caller's array
    /// show through.
    /// </summary>
    public class ConfigurationProtocol
    {
        public ConfigurationProtocol(string title, string date, ConfigurationProtocolField[] fields)
        {
            Title = title;
            Date = date;
            Fields = fields;
        }

        public ConfigurationProtocolField[] Fields { get; }
        public string Title { get; }
        public string Date { get; }
    }

    /// <summary>
    /// A plain mutable holder whose members all default to null until assigned.
    /// </summary>
    public class DeviceMetadataSubCategory {
        public string Name { get; set; }

        public string Link { get; set; }

        public string Image { get; set; }

        public string[] ProductIds { get; set; }

    }

    /// <summary>
    /// Public fields, so Json.NET maps them by their lowercase names unless configured otherwise.
    /// </summary>
    public class DeviceCompanion {
        public string manufactureId;

        public string[] productIds;
    }
}
