/*
 * Configuration page model for an SC1805 indicator that reads from and writes to the wrapped
 * device object. Each editable property writes straight into the indicator and then calls
 * RaiseConfigPropertyChanged, which marks the model dirty and refreshes every binding. Span limits
 * are kept as the user's text and converted on each change into scaled short counts using the
 * device's decimal count. The validity properties combine into IsConfigurationValid. The
 * device-info interface members expose identification fields, and several of them are reported as
 * unsupported.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Globalization;
using System.ComponentModel;
using Newtonsoft.Json;
using MineTra.Devices;
using MineTra.Devices.Abstractions;
using MineTra.Indicators;
using System.Runtime.CompilerServices;
using MineTra.Devices.Indicators.SC1805;
using MineTra.Utilities;
using static MineTra.Indicators.IndicatorSC1805;
using MineTra.Services;

namespace MineTra.ViewModels
{
    public class SC1805ViewModel : BaseViewModel, MineTra.ViewModels.Devices.IDeviceViewModel, INotifyPropertyChanged, IDeviceInfoViewModel
    {
        bool m_IsDirty;
        readonly ISettingsService m_SettingsService;
        readonly IDialogService m_DialogService;
        public string m_SpanLow;
        public string m_SpanHigh;

        #region IDeviceViewModel

        public string ConfigurationViewUri => Device.Metadata.deviceConfigurationView;
        public string MonitorViewUri => Device.Metadata.deviceMonitorView;

        public string ImageName { get; private set; }

        /// <summary>
        /// Falls back to the metadata name when the product id is null or empty. NameSerialNumber
        /// applies the same rule.
        /// </summary>
        string IDeviceInfoViewModel.Name => string.IsNullOrEmpty(Indicator.ProductId) ? Device.Metadata.Name : Indicator.ProductId;
        string IDeviceInfoViewModel.ProductID => Indicator.ProductId;
        string IDeviceInfoViewModel.SerialNumber => Indicator.SerialNumber;
        string IDeviceInfoViewModel.PoNumber => Indicator.PoNumber.ToString();
        string IDeviceInfoViewModel.HardwareVersion => Indicator.HardwareVersion;
        string IDeviceInfoViewModel.FirmwareVersion => Indicator.FirmwareVersion;
        string IDeviceInfoViewModel.ConfigurationDate => Indicator.ConfigurationDate;
        string IDeviceInfoViewModel.ConfigurationCounter => Indicator.ConfigurationCounter.ToString();
        bool IDeviceInfoViewModel.IsOperationHoursSupported => true;
        string IDeviceInfoViewModel.OperationalHours => Indicator.OperationalHours.ToString();
        bool IDeviceInfoViewModel.IsAmbientTemperatureSupported => false;
        string IDeviceInfoViewModel.AmbientTemperature => "";  // not supported
        bool IDeviceInfoViewModel.IsSupplyVoltageSupported => false;
        string IDeviceInfoViewModel.SupplyVoltage => "";  // not supported
        bool IDeviceInfoViewModel.IsResetToDefaultSupported => false;
        bool IDeviceInfoViewModel.IsChangePasswordSupported => false;
		bool IDeviceInfoViewModel.IsConfigurationValid => IsConfigurationValid;

		#endregion

		#region Numeric stuff

		/// <summary>
		/// Divides by 10^decimals and pads to exactly that many fractional digits. For example,
		/// 1234 with 2 decimals gives "12.34", and -500 with 3 gives "-0.500".
		/// </summary>
		private string SpanNumberToString(short number, int decimals)
        {
            double value = number / Math.Pow(10, decimals);
            string format = "0." + new string('0', decimals);
            return value.ToString(format, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Accepts a comma as the decimal mark and scales the value into device counts. For
        /// example, "-25.5" with 1 decimal gives -255, and "150" with 2 gives 15000, which is
        /// clamped to 9999. It throws on text that does not parse, and callers catch that.
        /// </summary>
        private short SpanStringToNumber(string text, int decimals)
        {
            const int maxNumber = 9999;
            const int minNumber = -1999;

            text = text.Replace(",", ".");
            double value = double.Parse(text, CultureInfo.InvariantCulture);
            var number = (int)Math.Round(value * Math.Pow(10, decimals), 0);
            number = Math.Min(number, maxNumber);
            number = Math.Max(number, minNumber);
            return (short)number;
        }
        #endregion

        #region Device setup combo options

        /// <summary>
        /// Display labels paired with the byte stored in the device. UpdateInterval maps between
        /// the two in both directions.
        /// </summary>
        readonly KeyValuePair<string, byte>[] m_UpdateIntervals = new KeyValuePair<string, byte>[]
        {
            new KeyValuePair<string, byte>("off", 0),
            new KeyValuePair<string, byte>("5s", 5),
            new KeyValuePair<string, byte>("10s", 10),
            new KeyValuePair<string, byte>("15s", 15),
            new KeyValuePair<string, byte>("30s", 30),
        };

        /// <summary>
        /// The device stores a position in this array, not the level, so the order of the entries
        /// must not change.
        /// </summary>
        readonly double[] m_FilterLevels = new double[]
        {
            0.3,
            0.5,
            2,
            4,
            8,
            16,
            20
        };
        #endregion


        public SC1805ViewModel(IDevice device, string imageName, ISettingsService settingsService, IDialogService dialogService)
        {
            m_SettingsService = settingsService;
            m_DialogService = dialogService;
            // The field must be set before Indicator is used below, because Indicator reads
            // through Device. A device that is not an IndicatorSC1805 throws here.
            m_IndicatorSC1805 = (IndicatorSC1805)device;

            ImageName = imageName;

            // The span text starts from the device's stored counts and uses the device's own
            // decimal count.
            m_SpanLow = SpanNumberToString(Indicator.SpanLow, Indicator.Decimals);
            m_SpanHigh = SpanNumberToString(Indicator.SpanHigh, Indicator.Decimals);

            UpdateIntervals = m_UpdateIntervals.Select(x => x.Key).ToArray();
        }

        public bool IsConfigurationValid
        {
            get
            {
                if (!IsUserDeviceInfoValid)
                {
                    return false;
                }

                if (!IsRangeValid)
                {
                    return false;
                }

                return true;
            }
        }

        public bool IsUserDeviceInfoValid => IsTagValid && IsUserSignValid && IsMessageValid && IsDescriptorValid;

        public int TagMaxLength => 4;

        /// <summary>
        /// A null Tag gives a null comparison, which is false, so unlike the other text fields a
        /// missing tag counts as invalid.
        /// </summary>
        public bool IsTagValid => Tag?.Length <= TagMaxLength;

        public string Tag
        {
            get => Indicator.Tag;
            set
            {
                if (Indicator.Tag != value)
                {
                    Indicator.Tag = value;
                    RaiseConfigPropertyChanged("");
                }
            }
        }

        public bool IsUserSignValid => ValidateAsciiString(UserSign, Indicator.MaxUserSignLength);

        public string UserSign
        {
            get => Indicator.UserSign;
            set
            {
                if (Indicator.UserSign != value)
                {
                    Indicator.UserSign = value;
                    RaiseConfigPropertyChanged("");
                }
            }
        }

        public bool IsMessageValid => ValidateAsciiString(Message, Indicator.MaxMessageLength);

        public string Message
        {
            get => Indicator.Message;
            set
            {
                if (Indicator.Message != value)
                {
                    Indicator.Message = value;
                    RaiseConfigPropertyChanged("");
                }
            }
        }

        public string OutputDescription => "output settings";

        public bool IsDescriptorValid => ValidateAsciiString(Descriptor, Indicator.MaxDescriptorLength);

        public string Descriptor
        {
            get => Indicator.Descriptor;
            set
            {
                if (Indicator.Descriptor != value)
                {
                    Indicator.Descriptor = value;
                    RaiseConfigPropertyChanged("");
                }
            }
        }

        public BackLightMode BackLightMode
        {
            get { return Indicator.BackLightMode; }
            set
            {
                if (Indicator.BackLightMode != value)
                {
                    Indicator.BackLightMode = value;
                    RaiseConfigPropertyChanged("");
                }
            }
        }

        public string[] UpdateIntervals { get; private set; }
        public string UpdateInterval
        {
            // A device value that is not in the table matches no entry, so FirstOrDefault returns
            // a default pair and the getter yields null.
            get => m_UpdateIntervals.FirstOrDefault(x => x.Value == Indicator.UpdateInterval).Key;
            set
            {
                // Unknown labels give a default pair with a null Key and are ignored.
                var interval = m_UpdateIntervals.FirstOrDefault(x => x.Key == value);
                if (interval.Key != null && Indicator.UpdateInterval != interval.Value)
                {
                    Indicator.UpdateInterval = interval.Value;
                    RaiseConfigPropertyChanged("");
                }
            }
        }

        public double[] FilterLevels => m_FilterLevels;

        public double FilterLevel
        {
            // The stored index must lie between 0 and 6, or the lookup throws.
            get => FilterLevels[Indicator.FilterLevelIndex];
            set
            {
                // Picks the level nearest to the given value. On a tie the earlier entry wins
                // because OrderBy is stable, so 3 is 1 away from both 2 and 4 and selects index 2.
                var levelIndex = (FilterLevels.Select((d, i) => (d, i))
                                  .OrderBy(x => Math.Abs(x.d - value))
                                  .Select(x => x.i)).First();
                if (levelIndex != Indicator.FilterLevelIndex)
                {
                    Indicator.FilterLevelIndex = (byte)levelIndex;
                    RaiseConfigPropertyChanged("");
                }
            }
        }


        /// <summary>
        /// Null or empty text counts as valid. Other text must fit maxLength and pass the ASCII
        /// check.
        /// </summary>
        bool ValidateAsciiString(string text, int maxLength)
        {
            if (string.IsNullOrEmpty(text))
            {
                return true;
            }

            if (text.Length <= maxLength && StringUtils.IsAscii(text))
            {
                return true;
            }
            return false;
        }

        #region Device configuration

        [JsonIgnore]
        public IDevice Device { get => m_IndicatorSC1805; set => m_IndicatorSC1805 = (IndicatorSC1805)value; }

        /// <summary>
        /// IndicatorSC1805 object
        /// </summary>
        public IndicatorSC1805 Indicator => (IndicatorSC1805)Device;

        /// <summary>
        /// Set by every configuration change through RaiseConfigPropertyChanged. Nothing in this
        /// class clears it.
        /// </summary>
        [JsonIgnore]
        public bool IsDirty { get => m_IsDirty; set => m_IsDirty = value; }

        private IndicatorSC1805 m_IndicatorSC1805 { get; set; }

        public string Name => Device.Metadata.Name;

        public bool IsSpanLowValid => CheckSpanInput(SpanLow);

        [JsonIgnore]
        public bool IsRangeValid
        {
            get
            {
                // Checks the text of both spans first, so text that fails to parse is caught here
                // even though the device keeps its last good count.
                if (!IsSpanHighValid || !IsSpanLowValid) return false;

                //Hysteresis
                if (Math.Abs(Indicator.SpanLow - Indicator.SpanHigh) < 10) return false;
                return true;
            }
        }

        [JsonIgnore]
        public string NameSerialNumber
        {
            get
            {
                if (!string.IsNullOrEmpty(Indicator.ProductId))
                {
                    return $"{Indicator.ProductId} / {Indicator.SerialNumber}";
                }
                else
                {
                    return $"{Name} / {Indicator.SerialNumber}";
                }
            }
        }


        [JsonIgnore]
        public bool IsSystemErrorCorrectionActive
        {
            get
            {
                // Correction counts as active if either point differs from 4000 or 20000.
                return SystemErrorCorrectionLow != 4000 || SystemErrorCorrectionHigh != 20000;
            }
        }


        public ushort SystemErrorCorrectionHigh
        {
            get { return Indicator.SystemErrorCorrectionHigh; }
        }

        public ushort SystemErrorCorrectionLow
        {
            get { return Indicator.SystemErrorCorrectionLow; }
        }

        #endregion


        /// <summary>
        /// Reshapes a formatted number for the LCD preview. With 3 decimals "-0.500" becomes
        /// "-.500". A five-digit value starting "-1", such as "-1.999", has "-1" replaced by "[",
        /// giving "[.999".
        /// </summary>
        private string FormatLcdNumber(string number, int decimals)
        {
            var lcdString = number;
            if (decimals == 3)
            {
                lcdString = lcdString.Replace("-0.", "-.");
            }

            if (lcdString.Replace(".", "").Length == 5 && lcdString.StartsWith("-1"))
            {
                lcdString = lcdString.Replace("-1", "[");
            }

            return lcdString;
        }

        private string GenerateRangeLcd()
        {
            // Uses the stored counts, not the typed text, so the preview shows what the device
            // will hold.
            string low = SpanNumberToString(Indicator.SpanLow, Decimals);
            string high = SpanNumberToString(Indicator.SpanHigh, Decimals);
            low = FormatLcdNumber(low, Decimals);
            high = FormatLcdNumber(high, Decimals);

            return $"{low}  . . .{high}";
        }

        public string RangeLcd => GenerateRangeLcd();
        public string Range => $"{SpanNumberToString(Indicator.SpanLow, Decimals)} ... {SpanNumberToString(Indicator.SpanHigh, Decimals)}";

        public string SpanLow
        {
            get { return m_SpanLow; }
            set
            {
                // SetProperty stores the text and notifies for SpanLow first. The device count is
                // updated only if the text parses. Otherwise the old count stays and
                // IsSpanLowValid reports the bad text.
                if (SetProperty(ref m_SpanLow, value))
                {
                    try
                    {
                        Indicator.SpanLow = SpanStringToNumber(value, Decimals);
                    }
                    catch
                    {
                    }
                    RaiseConfigPropertyChanged("");
                }
            }
        }

        public bool IsSpanHighValid => CheckSpanInput(SpanHigh);

        public string SpanHigh
        {
            get { return m_SpanHigh; }
            set
            {
                // Same flow as SpanLow: the text is always kept, and the device count changes only
                // when parsing succeeds.
                if (SetProperty(ref m_SpanHigh, value))
                {
                    try
                    {
                        Indicator.SpanHigh = SpanStringToNumber(value, Decimals);
                    }
                    catch
                    {
                    }
                    RaiseConfigPropertyChanged("");
                }
            }
        }

        public int Decimals
        {
            // Returns 0 when no indicator is set.
            get => Indicator?.Decimals ?? 0;
            set
            {
                if (Indicator.Decimals != value)
                {
                    try
                    {
                        // Both spans are rescaled with the new value before Decimals is stored,
                        // because the getter and the span checks read the stored value. For
                        // example, "12.5" goes from 125 at 1 decimal to 1250 at 2. A span that
                        // fails to parse keeps its old count.
                        Indicator.SpanHigh = SpanStringToNumber(SpanHigh, value);
                    }
                    catch
                    {
                    }

                    try
                    {
                        Indicator.SpanLow = SpanStringToNumber(SpanLow, value);
                    }
                    catch
                    {
                    }

                    Indicator.Decimals = (byte)value;
                    RaiseConfigPropertyChanged("");
                }
            }
        }

        private bool CheckSpanInput(string text)
        {
            const double maxNumber = 9999;
            const double minNumber = -1999;

            // Uses the same parsing and scaling as SpanStringToNumber but without clamping, so
            // values outside -1999..9999 are reported invalid here. Throws if text is null.
            text = text.Replace(",", ".");
            if (double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out double value))
            {
                var number = (int)Math.Round(value * Math.Pow(10, Decimals), 0);
                return number <= maxNumber && number >= minNumber;
            }
            return false;
        }
        /// <summary>
        /// Every caller passes "", which under INotifyPropertyChanged means all properties changed.
        /// This refreshes the dependent validity and display properties along with the edited one.
        /// </summary>
        private void RaiseConfigPropertyChanged([CallerMemberName] string propertyName = null)
        {
            IsDirty = true;
            RaisePropertyChanged(propertyName);
        }
    }
}
