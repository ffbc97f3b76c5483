/*
 * Holds the 256-byte user configuration block. The reading constructor decodes each field in order
 * inside one CRC section, and Write emits the same fields with the same widths in the same order,
 * so the two must change together. Settings without a public property live in private raw fields
 * and are written back unchanged. UpdateFromTransmitter copies those, plus a few other values,
 * from a freshly read block onto an edited one. Equals compares the public settings, leaving out
 * the counter, sign and date.
 */
using System;
using System.Linq;
using MineTra.Utilities;

namespace MineTra.Transmitters.Nfc
{
    public class UserConfigBase
    {
        /// <summary>
        /// The reader rejects any other size value, and Write always emits this constant.
        /// </summary>
        private const ushort Size = 256;

        /// <summary>
        /// These fields hold raw bytes of settings that have no property. On an object from the
        /// parameterless constructor they are zero, except m_HartConfigChangeBit, which stays null
        /// until read or copied.
        /// </summary>
        byte m_LedMode;
        byte m_SensorTypeCh2;
        UInt16 m_SensorScValue;
        UInt16 m_SensorBreakValue;
        byte m_CustomAlarmSwitch;
        UInt16 m_CustomAlarmHigh;
        UInt16 m_CustomAlarmLow;
        byte m_HighNoiseEnvironment;
        byte m_CustomTableSwitch;
        byte m_PtxSwitch;
        byte m_CvdType;
        byte m_HartUserDateYear;
        byte m_HartUserDateMonth;
        byte m_HartUserDateDay;
        byte m_HartNumberOfPreambleSlaveToMaster;
        byte m_HartOutputUnitCodePv;
        byte m_HartWriteAccessLevel;
        byte[] m_HartConfigChangeBit;

        public UserConfigBase()
        {
        }

        public UserConfigBase(ByteReader reader)
        {
            reader.BeginCrcSection();

            this.ConfigCounter = reader.ReadUint32();
            
            int size = reader.ReadUint16();
            if (size != Size)
                throw new InvalidOperationException("Unexpected size of user configuration");
            
            // Eight reserved bytes are skipped here, and Write fills them with zeros.
            var reserved = reader.ReadBytes(8);
            this.Tag = reader.ReadPackedASCIIString(8);
            this.Message = reader.ReadPackedASCIIString(32);
            this.Descriptor = reader.ReadPackedASCIIString(16);
            this.UserSign = reader.ReadLatin1String(8);

            // The year is stored as an offset from 1900, so a stored 110 becomes 2010. The string
            // is a four-digit year, then a two-digit month and a two-digit day.
            int yearSince1900 = reader.ReadByte();
            var month = reader.ReadByte();
            var day = reader.ReadByte();
            this.ConfigurationDate = string.Format("{0:0000}{1:00}{2:00}", (yearSince1900 + 1900), month, day);

            // The enum cast does no range check, so a byte that matches no defined member is still
            // stored and written back as-is.
            this.Unit = (TemperatureUnit)reader.ReadByte();
            m_LedMode = reader.ReadByte();
            this.SensorType = reader.ReadByte();
            m_SensorTypeCh2 = reader.ReadByte();
            this.WireResistance = reader.ReadUint32();
            this.ColdJunctionTemperatureType = (ColdJunctionTemperatureType)reader.ReadByte();
            this.FixedColdJunctionTemperature = reader.ReadInt32();
            this.ColdJunctionTemperatureOffset = reader.ReadByte();
            this.RangeUpper = reader.ReadFloat();
            this.RangeLower = reader.ReadFloat();
            this.SpanHighCurrentLoopValue = reader.ReadUint16();
            this.SpanLowCurrentLoopValue = reader.ReadUint16();
            this.OutputInverted = reader.ReadByte();
            byte ScSwitch = reader.ReadByte();
            // Switch value 1 maps to DownScale; every other value, including 0, maps to UpScale, and is
            // written back as 2.
            this.SensorShortCircuit = ScSwitch == 1 ? ErrorIndication.DownScale : ErrorIndication.UpScale;
            m_SensorScValue = reader.ReadUint16();
            byte BreakSwitch = reader.ReadByte();
            // Uses the same mapping as the short-circuit switch above.
            this.SensorBreak = BreakSwitch == 1 ? ErrorIndication.DownScale : ErrorIndication.UpScale;
            m_SensorBreakValue = reader.ReadUint16();
            // Flags read this way are true only for exactly 1. Any other byte reads false and
            // Write sends it back as 0.
            this.IsTransmitterErrorEnabled = reader.ReadByte() == 1;
            this.TransmitterError = reader.ReadUint16();
            m_CustomAlarmSwitch = reader.ReadByte();
            m_CustomAlarmHigh = reader.ReadUint16();
            m_CustomAlarmLow = reader.ReadUint16();
            this.FilterLevelIndex = reader.ReadByte();
            this.IsSpikeFilterEnabled = reader.ReadByte() == 1;
            this.SpikeFilter = reader.ReadUint16();
            m_HighNoiseEnvironment = reader.ReadByte();
            this.IsErrorCorrectionEnabled = reader.ReadByte() == 1;
            this.ErrorCorrectionReferenceUpper = reader.ReadFloat();
            this.ErrorCorrectionMeasuredUpper = reader.ReadFloat();
            this.ErrorCorrectionReferenceLower = reader.ReadFloat();
            this.ErrorCorrectionMeasuredLower = reader.ReadFloat();
            m_CustomTableSwitch = reader.ReadByte();
            m_PtxSwitch = reader.ReadByte();
            this.PtXResistance = reader.ReadUint32();
            m_CvdType = reader.ReadByte();
            this.CvdA = reader.ReadFloat();
            this.CvdB = reader.ReadFloat();
            this.CvdC = reader.ReadFloat();
            this.CvdR0 = reader.ReadFloat();
            this.HartFinalAssemblyNumber = reader.ReadUint32();
            this.HartLongTag = reader.ReadLatin1String(32);
            m_HartUserDateYear = reader.ReadByte();
            m_HartUserDateMonth = reader.ReadByte();
            m_HartUserDateDay = reader.ReadByte();
            m_HartNumberOfPreambleSlaveToMaster = reader.ReadByte();
            m_HartOutputUnitCodePv = reader.ReadByte();
            m_HartWriteAccessLevel = reader.ReadByte();
            // This flag has the opposite sense: a zero byte means fixed-current mode, and Write
            // emits 0 when the property is true.
            this.IsHartFixedCurrentMode = reader.ReadByte() == 0;
            this.HartPollingAddress = reader.ReadUint16();
            m_HartConfigChangeBit = reader.ReadBytes(2);
            // 38 trailing unused bytes are skipped here, and Write zeros them.
            var unused = reader.ReadBytes(38);

            bool crcOk = reader.EndCrcSection();
            if (!crcOk)
                throw new InvalidOperationException("User CRC incorrect");
        }

        /// <summary>
        /// Copies the config counter, every private raw field, the read-only transmitter-error
        /// values and the spike-filter settings. The other public properties keep their edited
        /// values. m_HartConfigChangeBit copies the array reference, so both objects then share one
        /// array.
        /// </summary>
        public void UpdateFromTransmitter(UserConfigBase transmitterUser)
        {
            this.ConfigCounter = transmitterUser.ConfigCounter;
            m_LedMode = transmitterUser.m_LedMode;
            m_SensorTypeCh2 = transmitterUser.m_SensorTypeCh2;
            m_SensorScValue = transmitterUser.m_SensorScValue;
            m_SensorBreakValue = transmitterUser.m_SensorBreakValue;
            m_CustomAlarmSwitch = transmitterUser.m_CustomAlarmSwitch;
            m_CustomAlarmHigh = transmitterUser.m_CustomAlarmHigh;
            m_CustomAlarmLow = transmitterUser.m_CustomAlarmLow;
            m_HighNoiseEnvironment = transmitterUser.m_HighNoiseEnvironment;
            m_CustomTableSwitch = transmitterUser.m_CustomTableSwitch;
            m_PtxSwitch = transmitterUser.m_PtxSwitch;
            m_CvdType = transmitterUser.m_CvdType;

            m_HartUserDateYear = transmitterUser.m_HartUserDateYear;
            m_HartUserDateMonth = transmitterUser.m_HartUserDateMonth;
            m_HartUserDateDay = transmitterUser.m_HartUserDateDay;
            m_HartNumberOfPreambleSlaveToMaster = transmitterUser.m_HartNumberOfPreambleSlaveToMaster;
            m_HartOutputUnitCodePv = transmitterUser.m_HartOutputUnitCodePv;
            m_HartWriteAccessLevel = transmitterUser.m_HartWriteAccessLevel;
            m_HartConfigChangeBit = transmitterUser.m_HartConfigChangeBit;
            this.IsTransmitterErrorEnabled = transmitterUser.IsTransmitterErrorEnabled;
            this.TransmitterError = transmitterUser.TransmitterError;
            this.IsSpikeFilterEnabled = transmitterUser.IsSpikeFilterEnabled;
            this.SpikeFilter = transmitterUser.SpikeFilter;
        }

        /// <summary>
        /// With plain ==, NaN is unequal even to itself, so two NaN coefficients would never match.
        /// This treats two NaNs as equal and is used only for the four CVD values.
        /// </summary>
        public bool FloatEqualIncludingNan(float a, float b)
        {
            if (a == b)
                return true;
            if (Single.IsNaN(a) && Single.IsNaN(b))
                return true;
            return false;
        }

        public override bool Equals(object obj)
        {
            if (obj == null || this.GetType() != obj.GetType()) return false;

            UserConfigBase other = obj as UserConfigBase;

            // Compares every public property except ConfigCounter, UserSign and ConfigurationDate,
            // and no private raw field. Tag, Message and Descriptor go through EqualsNoCase, while
            // HartLongTag uses ordinal string ==.
            return
                this.Tag.EqualsNoCase(other.Tag) &&
                this.Message.EqualsNoCase(other.Message) &&
                this.Descriptor.EqualsNoCase(other.Descriptor) &&
                this.Unit == other.Unit &&
                this.SensorType == other.SensorType &&
                this.WireResistance == other.WireResistance &&
                this.ColdJunctionTemperatureType == other.ColdJunctionTemperatureType &&
                this.FixedColdJunctionTemperature == other.FixedColdJunctionTemperature &&
                this.ColdJunctionTemperatureOffset == other.ColdJunctionTemperatureOffset &&
                this.RangeUpper == other.RangeUpper &&
                this.RangeLower == other.RangeLower &&
                this.SpanHighCurrentLoopValue == other.SpanHighCurrentLoopValue &&
                this.SpanLowCurrentLoopValue == other.SpanLowCurrentLoopValue &&
                this.OutputInverted == other.OutputInverted &&
                this.SensorShortCircuit == other.SensorShortCircuit &&
                this.SensorBreak == other.SensorBreak &&
                this.IsTransmitterErrorEnabled == other.IsTransmitterErrorEnabled &&
                this.TransmitterError == other.TransmitterError &&
                this.FilterLevelIndex == other.FilterLevelIndex &&
                this.IsSpikeFilterEnabled == other.IsSpikeFilterEnabled &&
                this.SpikeFilter == other.SpikeFilter &&
                this.IsErrorCorrectionEnabled == other.IsErrorCorrectionEnabled &&
                this.ErrorCorrectionReferenceUpper == other.ErrorCorrectionReferenceUpper &&
                this.ErrorCorrectionReferenceLower == other.ErrorCorrectionReferenceLower &&
                this.ErrorCorrectionMeasuredUpper == other.ErrorCorrectionMeasuredUpper &&
                this.ErrorCorrectionMeasuredLower == other.ErrorCorrectionMeasuredLower &&
                FloatEqualIncludingNan(this.CvdA, other.CvdA) &&
                FloatEqualIncludingNan(this.CvdB, other.CvdB) &&
                FloatEqualIncludingNan(this.CvdC, other.CvdC) &&
                FloatEqualIncludingNan(this.CvdR0, other.CvdR0) &&
                this.PtXResistance == other.PtXResistance &&
                this.HartFinalAssemblyNumber == other.HartFinalAssemblyNumber &&
                this.HartLongTag == other.HartLongTag &&
                this.IsHartFixedCurrentMode == other.IsHartFixedCurrentMode &&
                this.HartPollingAddress == other.HartPollingAddress;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Mirrors the reading constructor field by field. The size is always the constant, and the
        /// reserved and trailing areas are zeros.
        /// </summary>
        internal void Write(ByteWriter writer)
        {
            writer.BeginCrcSection();
            writer.WriteUint32(ConfigCounter);
            writer.WriteUint16(Size);
            writer.WriteBytes(0x00, 8);

            writer.WritePackedASCIIString(Tag, 8);
            writer.WritePackedASCIIString(Message, 32);
            writer.WritePackedASCIIString(Descriptor, 16);
            writer.WriteLatin1String(UserSign, 8);

            // ConfigurationDate needs at least eight characters. The first two 2-character chunks
            // joined give the year, so "2010" is stored as 110. The third and fourth chunks are
            // parsed as month and day.
            string[] dateParts = SplitParts(ConfigurationDate, 2);
            byte yearSince1900 = (byte)(int.Parse(dateParts[0] + dateParts[1]) - 1900);
            byte month = byte.Parse(dateParts[2]);
            byte day = byte.Parse(dateParts[3]);
            writer.WriteByte(yearSince1900);
            writer.WriteByte(month);
            writer.WriteByte(day);

            writer.WriteByte((byte)Unit);
            writer.WriteByte(m_LedMode);
            writer.WriteByte(SensorType);
            writer.WriteByte(m_SensorTypeCh2);
            writer.WriteUint32(WireResistance);
            writer.WriteByte((byte)ColdJunctionTemperatureType);
            writer.WriteInt32(FixedColdJunctionTemperature);
            writer.WriteByte(ColdJunctionTemperatureOffset);
            writer.WriteFloat(RangeUpper);
            writer.WriteFloat(RangeLower);
            writer.WriteUint16(SpanHighCurrentLoopValue);
            writer.WriteUint16(SpanLowCurrentLoopValue);
            writer.WriteByte(OutputInverted);
            // Only DownScale is written as 1. UpScale and any other enum value are written as 2.
            writer.WriteByte(SensorShortCircuit == ErrorIndication.DownScale ? (byte)1 : (byte)2);
            writer.WriteUint16(m_SensorScValue);
            writer.WriteByte(SensorBreak == ErrorIndication.DownScale ? (byte)1 : (byte)2);
            writer.WriteUint16(m_SensorBreakValue);
            writer.WriteByte(IsTransmitterErrorEnabled ? (byte)1 : (byte)0);
            writer.WriteUint16(TransmitterError);
            writer.WriteByte(m_CustomAlarmSwitch);
            writer.WriteUint16(m_CustomAlarmHigh);
            writer.WriteUint16(m_CustomAlarmLow);
            writer.WriteByte(FilterLevelIndex);
            writer.WriteByte(IsSpikeFilterEnabled ? (byte)1 : (byte)0);
            writer.WriteUint16(SpikeFilter);
            writer.WriteByte(m_HighNoiseEnvironment);
            writer.WriteByte(IsErrorCorrectionEnabled ? (byte)1 : (byte)0);
            writer.WriteFloat(ErrorCorrectionReferenceUpper);
            writer.WriteFloat(ErrorCorrectionMeasuredUpper);
            writer.WriteFloat(ErrorCorrectionReferenceLower);
            writer.WriteFloat(ErrorCorrectionMeasuredLower);
            writer.WriteByte(m_CustomTableSwitch);
            writer.WriteByte(m_PtxSwitch);
            writer.WriteUint32(PtXResistance);
            writer.WriteByte(m_CvdType);
            writer.WriteFloat(CvdA);
            writer.WriteFloat(CvdB);
            writer.WriteFloat(CvdC);
            writer.WriteFloat(CvdR0);
            writer.WriteUint32(HartFinalAssemblyNumber);
            writer.WriteLatin1String(HartLongTag, 32);
            writer.WriteByte(m_HartUserDateYear);
            writer.WriteByte(m_HartUserDateMonth);
            writer.WriteByte(m_HartUserDateDay);
            writer.WriteByte(m_HartNumberOfPreambleSlaveToMaster);
            writer.WriteByte(m_HartOutputUnitCodePv);
            writer.WriteByte(m_HartWriteAccessLevel);
            writer.WriteByte(IsHartFixedCurrentMode ? (byte)0 : (byte)1);
            writer.WriteUint16(HartPollingAddress);
            // An object that was never read has no change bits, so two zero bytes are written
            // instead.
            writer.WriteBytes(m_HartConfigChangeBit ?? new byte[2]);
            writer.WriteBytes(0x00, 38);

            writer.EndCrcSection();
        }

        public UInt32 ConfigCounter { get; set; }

        public string Tag { get; set; }
        public String Message { get; set; }
        public String Descriptor { get; set; }
        public String UserSign { get; set; } 
        public String ConfigurationDate { get; set; }
        public TemperatureUnit Unit { get; set; }
        public byte SensorType { get; set; }
        public UInt32 WireResistance { get; set; }
        public ColdJunctionTemperatureType ColdJunctionTemperatureType { get; set; }
        public Int32 FixedColdJunctionTemperature { get; set; }
        public byte ColdJunctionTemperatureOffset { get; set; }
        public Single RangeUpper { get; set; }
        public Single RangeLower { get; set; }
        public UInt16 SpanHighCurrentLoopValue { get; set; }
        public UInt16 SpanLowCurrentLoopValue { get; set; }
        public byte OutputInverted { get; set; }
        public ErrorIndication SensorShortCircuit { get; set; }
        public ErrorIndication SensorBreak { get; set; }
        public bool IsTransmitterErrorEnabled { get; private set; }
        public UInt16 TransmitterError { get; private set; }
        public byte FilterLevelIndex { get; set; }
        public bool IsSpikeFilterEnabled { get; set; }
        public UInt16 SpikeFilter { get; set; }
        public bool IsErrorCorrectionEnabled { get; set; }
        public Single ErrorCorrectionReferenceLower { get; set; }
        public Single ErrorCorrectionReferenceUpper { get; set; }
        public Single ErrorCorrectionMeasuredUpper { get; set; }
        public Single ErrorCorrectionMeasuredLower { get; set; }
        public float CvdA { get; set; }
        public float CvdB { get; set; }
        public float CvdC { get; set; }
        public float CvdR0 { get; set; }
        public UInt32 PtXResistance { get; set; }
        public UInt32 HartFinalAssemblyNumber { get; set; }
        public String HartLongTag { get; set; }
        public Boolean IsHartFixedCurrentMode { get; set; }
        public UInt16 HartPollingAddress { get; set; }

        /// <summary>
        /// Cuts input into consecutive chunks by keying each character on floor(index /
        /// partLength), so "abcdefg" with 2 gives "ab", "cd", "ef" and "g". ToLookup runs at once
        /// and keeps key order, so the captured counter k advances exactly once per character.
        /// </summary>
        private string[] SplitParts(string input, int partLength)
        {
            double parts = partLength;

            int k = 0;
            return input.ToLookup(v => Math.Floor(k++ / parts))
                    .Select(entry => new string(entry.ToArray()))
                    .ToArray();
        }
    }
}
