/*
 * Holds one NFC transmitter configuration as a header, a user block and a factory block, and
 * converts it to and from raw bytes with ByteReader and ByteWriter. The byte-array constructor
 * reads the header first and then hands the same reader to NfcFactory, which builds the user and
 * factory blocks for the header's manufacture id. ToArray writes only the header and user block,
 * and TransmitterDataEquals compares only those two, so the factory block takes no part in writing
 * or comparison. UpdateFromTransmitter merges a configuration read back from a device into this
 * one before it is written, with the two public flags deciding which values win.
 */
using System;
using MineTra.Transmitters.Nfc;
using MineTra.Utilities;

namespace MineTra.Transmitters
{
    public class NfcTransmitterConfiguration
        : INfcDeviceConfiguration
    {
        public NfcTransmitterConfiguration() {
            Header = new ConfigurationHeader();
            User = new UserConfigBase();
            Factory = new FactoryConfigBase();
        }

        /// <summary>
        /// Reads through Header on every call, so it follows the current header even when ProjectId
        /// was never set.
        /// </summary>
        public string ManufactureId => Header.ManufactureId;

        public NfcTransmitterConfiguration(byte[] configurationData) {
            using (var reader = new ByteReader(configurationData)) {
                Header = new ConfigurationHeader(reader);
                // The header must be read first so that the shared reader is positioned at the
                // user block when NfcConfigCreate continues from it.
                ProjectId = Header.ManufactureId;
                (User, Factory) = NfcFactory.NfcConfigCreate(ProjectId, reader);
            }
        }

        public NfcTransmitterConfiguration(ConfigurationHeader header, UserConfigBase user, FactoryConfigBase factory) {
            Header = header;
            User = user;
            Factory = factory;
        }

        /// <summary>
        /// Used only by UpdateFromTransmitter: when true, this instance's spike filter settings are
        /// copied onto the other configuration before the merge runs.
        /// </summary>
        public bool updateSpikeFilter;
        /// <summary>
        /// When false, UpdateFromTransmitter puts the other configuration's error correction values
        /// back into User after the merge, so the device keeps its own values.
        /// </summary>
        public bool updateErrorCorrection = true;

        /// <summary>
        /// Set only by the byte-array constructor; the other two constructors leave it null.
        /// </summary>
        public string ProjectId { get; private set; }

        public void SetWriteCommand(string password, string newPassword=null) {
            Header.SetWriteCommand(password, newPassword);
        }

        public void SetResetToDefaultCommand(string password) {
            Header.SetResetToDefaultCommand(password);
        }

        public byte[] ToArray(bool blankHeader = false) {
            using (var writer = new ByteWriter()) {
                Header.Write(writer, blankHeader);
                User.Write(writer);
                return writer.ToArray();
            }
        }

        /// <summary>
        /// The steps run in a fixed order: spike values are pushed into the other configuration,
        /// its config counter is raised, Header and User merge from it, and the error correction
        /// values are restored last so they override whatever User.UpdateFromTransmitter set.
        /// </summary>
        public void UpdateFromTransmitter(INfcDeviceConfiguration other) {
            var otherDevice = other as NfcTransmitterConfiguration;
            if (updateSpikeFilter)
            {
                otherDevice.User.IsSpikeFilterEnabled = User.IsSpikeFilterEnabled;
                otherDevice.User.SpikeFilter = User.SpikeFilter;
            }

            // The counter on the other configuration is raised before the merge calls below read
            // from it.
            otherDevice.User.ConfigCounter++;
            
            Header.UpdateFromTransmitter(otherDevice.Header);
            User.UpdateFromTransmitter(otherDevice.User);
            if (!updateErrorCorrection)
            {
                User.IsErrorCorrectionEnabled = otherDevice.User.IsErrorCorrectionEnabled;
                User.ErrorCorrectionMeasuredLower = otherDevice.User.ErrorCorrectionMeasuredLower;
                User.ErrorCorrectionMeasuredUpper = otherDevice.User.ErrorCorrectionMeasuredUpper;
                User.ErrorCorrectionReferenceLower = otherDevice.User.ErrorCorrectionReferenceLower;
                User.ErrorCorrectionReferenceUpper = otherDevice.User.ErrorCorrectionReferenceUpper;
            }
        }

        /// <summary>
        /// Parses the bytes into a fresh instance, building User directly with
        /// UserConfigBase(reader) rather than through NfcFactory. Any exception while parsing or
        /// comparing, such as from short or malformed data, returns false instead of propagating.
        /// </summary>
        public bool TransmitterDataEquals(byte[] configurationData) {
            try {
                var other = new NfcTransmitterConfiguration();
                using (var reader = new ByteReader(configurationData)) {
                    other.Header = new ConfigurationHeader(reader);
                    other.User = new UserConfigBase(reader);
                }

                return Header.Equals(other.Header) && User.Equals(other.User);
            } catch (Exception) {
                return false;
            }
        }

        public bool IsWriteDisabled => Header.IsWriteDisabled;

        public double? Temperature { get; set; }
        public double? LoopVoltage { get; set; }

        public ConfigurationHeader Header { get; private set; }
        public UserConfigBase User { get; private set; }
        public FactoryConfigBase Factory { get; private set; }
    }
}
