/*
 * Connects one Transmitter model to the configuration and monitor views. String properties parse
 * the user's input, convert it, write it into the transmitter, and format the transmitter's values
 * back for display. Error-correction, cold-junction and ambient temperatures are held on the
 * transmitter in kelvin and converted to and from the transmitter's unit, with difference
 * conversion for error-correction offsets. Most setters validate the input, compare it with the
 * stored value, store it and notify; each Validate* method sets a per-field flag whose setter
 * re-notifies its group aggregate and IsConfigurationValid. Writes that change the transmitter go
 * through RaiseConfigPropertyChanged, which sets IsDirty; the constructor runs every validator
 * first and then clears IsDirty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using MineTra.Devices;
using MineTra.Services;
using MineTra.Transmitters;
using MineTra.Utilities;
using MineTra.ViewModels.Devices;
using Newtonsoft.Json;
using Xamarin.Forms;
using SensorType = MineTra.Transmitters.SensorType;

namespace MineTra.ViewModels
{
    /// <summary>
    /// Implements IDeviceViewModel, so Device and the two view URIs let this view model be handled
    /// like other device view models, while every edit is applied straight to the wrapped
    /// Transmitter instance.
    /// </summary>
    public class TransmitterViewModel : BaseViewModel, IDeviceViewModel
    {
        #region Variables

        /// <summary>
        /// 16,777,215 is the largest value that fits in 24 bits. HART final assembly numbers above
        /// it are flagged invalid, but only when the transmitter supports HART.
        /// </summary>
        private const uint MaxUInt24 = 0xFFFFFF; // 24-Bit

        // Kelvin
        private const double m_FixedColdJunctionTemperatureMin = 233.15;
        /// <summary>
        /// Together with the minimum above, this bounds the fixed cold-junction temperature to
        /// 233.15–358.15 K, which is −40 °C to 85 °C or −40 °F to 185 °F. Input is converted to
        /// kelvin before it is compared, and the check applies only when the sensor type makes the
        /// cold junction configurable.
        /// </summary>
        private const double m_FixedColdJunctionTemperatureMax = 358.15; 

        /// <summary>
        /// The model every property reads and writes. It must be assigned before any validator
        /// runs, because SensorType, the range checks and the error-correction checks all read
        /// through it.
        /// </summary>
        private Transmitter m_Transmitter;
        private readonly ISettingsService m_SettingsService;
        private readonly IDialogService m_DialogService;

        /// <summary>
        /// Formatted once in the constructor from the transmitter's range, converted from kelvin to
        /// the transmitter's unit. They are not refreshed when the range is edited later.
        /// </summary>
        private readonly string m_RangeLower;
        private readonly string m_RangeUpper;

        private string m_WiringPicture;

        /// <summary>
        /// Per-field validity flags. They are set only through their properties, whose setters
        /// notify the group aggregate (IsRangeValid, IsHartValid, IsSensorTypeValid and so on) only
        /// when the flag actually flips.
        /// </summary>
        private bool m_IsLowerRangeValid;
        private bool m_IsUpperRangeValid;
        private bool m_IsErrorCorrectionLowerValid;
        private bool m_IsErrorCorrectionUpperValid;
        private bool m_IsErrorCorrectionMeasuredLowerValid;
        private bool m_IsErrorCorrectionMeasuredUpperValid;
        private bool m_IsPtXResistanceSettingValid; 
        private bool m_IsWireResistanceValid;
        private bool m_IsFixedColdJunctionTemperatureValid;
        private bool m_IsSensorTypeReadOnly;
        private bool m_IsHartLongTagValid;
        private bool m_IsHartFinalAssemblyNumberValid;
        private bool m_IsTagValid;
        private bool m_IsUserSignValid;
        private bool m_IsMessageValid;
        private bool m_IsDescriptorValid;
        private bool m_IsCvdR0Valid;
        private bool m_IsCvdAValid;
        private bool m_IsCvdBValid;
        private bool m_IsCvdCValid;
        /// <summary>
        /// One validator per numeric text field, so each field keeps its own parse and format
        /// state. The CVD coefficient validators are reset by SetCvdDefaults after default
        /// coefficients are written.
        /// </summary>
        private FormattedDoubleValidator m_WireResistanceValidator;
        private FormattedDoubleValidator m_ErrorCorrectionLowerValidator;
        private FormattedDoubleValidator m_ErrorCorrectionUpperValidator;
        private FormattedDoubleValidator m_ErrorCorrectionMeasuredLowerValidator;
        private FormattedDoubleValidator m_ErrorCorrectionMeasuredUpperValidator;
        private FormattedDoubleValidator m_CvdAValidator;
        private FormattedDoubleValidator m_CvdBValidator;
        private FormattedDoubleValidator m_CvdCValidator;
        private FormattedDoubleValidator m_RangeLowerValidator;
        private FormattedDoubleValidator m_RangeUpperValidator;

        /// <summary>
        /// Set only by RaiseConfigPropertyChanged, which runs when a setter has actually changed
        /// the transmitter, and cleared at the end of the constructor. It is excluded from JSON
        /// serialization by the attribute on IsDirty.
        /// </summary>
        private bool m_IsDirty;

        #endregion Variables 

        /// <summary>
        /// Both URIs come from the device metadata, so they follow whichever transmitter Device
        /// currently points to.
        /// </summary>
        public string ConfigurationViewUri => Device.Metadata.deviceConfigurationView;
        public string MonitorViewUri => Device.Metadata.deviceMonitorView;

        public TransmitterViewModel(Transmitter transmitter, string imageName, ISettingsService settingsService, IDialogService dialogService)
        {
            m_Transmitter = transmitter;
            m_SettingsService = settingsService;
            m_DialogService = dialogService;

            // The seven field validators use 2 decimals and the three CVD coefficient validators
            // use 4 decimals. The CVD validators also get their own scale factors.
            m_WireResistanceValidator = new FormattedDoubleValidator(2);
            m_ErrorCorrectionLowerValidator = new FormattedDoubleValidator(2);
            m_ErrorCorrectionUpperValidator = new FormattedDoubleValidator(2);
            m_ErrorCorrectionMeasuredLowerValidator = new FormattedDoubleValidator(2);
            m_ErrorCorrectionMeasuredUpperValidator = new FormattedDoubleValidator(2);
            m_RangeLowerValidator = new FormattedDoubleValidator(2);
            m_RangeUpperValidator = new FormattedDoubleValidator(2);
            m_CvdAValidator = new FormattedDoubleValidator(4) { ScaleFactor = 1e3 };
            m_CvdBValidator = new FormattedDoubleValidator(4) { ScaleFactor = 1e7 };
            m_CvdCValidator = new FormattedDoubleValidator(4) { ScaleFactor = 1e12 };

            // The sensor type is marked read-only when the transmitter offers only one type.
            IsSensorTypeReadOnly = transmitter.SensorTypes.Length <= 1;

            ImageName = imageName;

            // N0 formats with the current culture's group separator and no decimals. For example,
            // a lower range of 233.15 K in Celsius becomes −40.
            m_RangeLower = string.Format("{0:N0}", TemperatureConverter.ConvertValue(Transmitter.RangeLower, TemperatureUnit.Kelvin, Transmitter.Unit));
            m_RangeUpper = string.Format("{0:N0}", TemperatureConverter.ConvertValue(Transmitter.RangeUpper, TemperatureUnit.Kelvin, Transmitter.Unit));

            // Every flag is computed from the loaded state so that the aggregates are correct
            // before the view binds. If error correction is disabled, the error-correction
            // validators call ResetErrorCorrection, which overwrites the loaded measured points
            // and offsets with defaults.
            ValidateLowerRange(Transmitter.RangeLower);
            ValidateUpperRange(Transmitter.RangeUpper);
            ValidateErrorCorrectionLower();
            ValidateErrorCorrectionUpper();
            ValidateErrorCorrectionMeasuredLower();
            ValidateErrorCorrectionMeasuredUpper();
            ValidatePtxResistance(Transmitter.PtXResistance);
            ValidateWireResistance(Transmitter.WireResistance);
            ValidateFixedColdJunctionTemperature(Transmitter.FixedColdJunctionTemperature);
            ValidateHartLongTag(Transmitter.HartLongTag);
            ValidateHartFinalAssemblyNumber(Transmitter.HartFinalAssemblyNumber);
            ValidateTag(Transmitter.Tag);
            ValidateUserSign(m_SettingsService.UserSign);
            ValidateMessage(Transmitter.Message);
            ValidateDescriptor(Transmitter.Descriptor);
            ValidateCvdR0(Transmitter.CvdR0);
            ValidateCvdA(Transmitter.CvdA);
            ValidateCvdB(Transmitter.CvdB);
            ValidateCvdC(Transmitter.CvdC);

            // One entry per ErrorIndication enum value. ErrorMonitoringValue looks entries up here
            // by the transmitter's configured indication to get their short display names.
            ErrorIndications = new List<ErrorIndicationViewModel>();

            foreach (ErrorIndication status in Enum.GetValues(typeof(ErrorIndication)))
                ErrorIndications.Add(new ErrorIndicationViewModel(status));

            // Validation can rewrite transmitter values through ResetErrorCorrection without
            // marking dirty. Clearing the flag here makes a freshly wrapped transmitter start as
            // unchanged either way.
            IsDirty = false;
        }

        #region Properties

        [JsonIgnore]
        public bool IsDirty
        {
            get { return m_IsDirty; }
            set { m_IsDirty = value; }
        }

        /// <summary>
        /// Use this instead of RaisePropertyChanged only when the transmitter itself was modified.
        /// Refresh-only notifications, such as the one on an unchanged value or on derived
        /// properties, must not mark the configuration dirty.
        /// </summary>
        private void RaiseConfigPropertyChanged([CallerMemberName] string propertyName = null)
        {
            IsDirty = true;

            RaisePropertyChanged(propertyName);
        }

        /// <summary>
        /// Normalises decimal input before parsing with the invariant culture. Commas become dots,
        /// a doubled dot collapses to one, and a leading dot gets a zero prefix. For example, ",5"
        /// becomes ".5" and then "0.5", which parses to 0.5.
        /// </summary>
        private bool TryParseDouble(string value, out double result)
        {
            string compatibleValue = value.Replace(',', '.').Replace("..", ".");

            if (compatibleValue.StartsWith("."))
                compatibleValue = "0" + compatibleValue;

            // Allowed styles are surrounding whitespace, a leading sign, a decimal point and
            // thousands separators. Exponents and currency symbols are rejected.
            return double.TryParse(compatibleValue, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result);
        }

        public string WiringPicture
        {
            get { return m_WiringPicture; }
            set
            {
                // SetProperty reports whether the value changed, so HasWiringPicture is
                // re-notified only on a real change.
                if (SetProperty(ref m_WiringPicture, value))
                    RaisePropertyChanged(nameof(HasWiringPicture));
            }
        }

        public bool HasWiringPicture => !string.IsNullOrEmpty(WiringPicture);
        public string ImageName { get; set; }
        public ImageSource ImageSource { get; set; }

        public SensorType SensorType
        {
            // Resolves the transmitter's numeric sensor type to the matching entry in its
            // SensorTypes list. Nearly every validator and unit conversion in this class goes
            // through this lookup.
            get { return m_Transmitter.SensorTypes.FirstOrDefault(sensorType => sensorType.Type == m_Transmitter.SensorType); }
            set
            {
                // This must run before m_Transmitter.SensorType is reassigned. The getter still
                // returns the old sensor here, so CVD defaults are applied only when switching
                // from a sensor without Callendar–Van Dusen coefficients to one with them.
                if (!SensorType.IsCallendarVanDusenConfigurable && value.IsCallendarVanDusenConfigurable)
                    SetCvdDefaults();

                if (m_Transmitter.SensorType != value.Type)
                {
                    // The filter levels offered depend on the sensor type. The previous level is
                    // kept so the nearest level of the new sensor can be chosen once the type is
                    // switched.
                    double lastFilterLevel = m_Transmitter.FilterLevel;

                    m_Transmitter.SensorType = value.Type;
                    // Picks the new sensor's filter level closest to the old one. For example,
                    // with a previous level of 2.5 and levels {1, 2, 5}, the distances are 1.5,
                    // 0.5 and 2.5, so 2 is chosen. OrderBy is stable, so a tie keeps the earlier
                    // list entry. First() throws if the list is empty.
                    m_Transmitter.FilterLevel = m_Transmitter.FilterLevels.OrderBy(x => Math.Abs(x - lastFilterLevel)).First();

                    RaiseConfigPropertyChanged();
                }

                // The wiring picture is refreshed even when the type did not change, because it
                // depends on the cold-junction temperature type as well.
                WiringPicture = value.GetWiringPicture(m_Transmitter.ColdJunctionTemperatureType);
                // HasRange now reads the new sensor. If its lower limit is not below its upper
                // limit, the range is forced to the sensor's own limits.
                if(!HasRange)
                {
                    m_Transmitter.RangeLower = SensorType.LowerLimit;
                    m_Transmitter.RangeUpper = SensorType.UpperLimit;
                }

                // The range, PtX, wire resistance and cold-junction checks all depend on the
                // sensor type, so they are rerun against the new sensor even though the values
                // themselves are unchanged.
                ValidateLowerRange(m_Transmitter.RangeLower);
                ValidateUpperRange(m_Transmitter.RangeUpper);
                ValidatePtxResistance(m_Transmitter.PtXResistance);
                ValidateWireResistance(m_Transmitter.WireResistance);
                ValidateFixedColdJunctionTemperature(m_Transmitter.FixedColdJunctionTemperature);

                RaisePropertyChanged(nameof(IsWireResistanceConfigurable));
            }
        }

        public bool IsSensorTypeReadOnly
        {
            get { return m_IsSensorTypeReadOnly; }
            set { SetProperty(ref m_IsSensorTypeReadOnly, value); }
        }

        public bool IsHartSupported => Transmitter.IsHartSupported;
        public bool IsMessageAndDescriptorSupported => Transmitter.IsMessageAndDescriptorSupported;

        public bool IsHartLongTagValid
        {
            get { return m_IsHartLongTagValid; }
            set
            {
                if (SetProperty(ref m_IsHartLongTagValid, value))
                {
                    RaisePropertyChanged(nameof(IsHartValid));
                    RaisePropertyChanged(nameof(IsConfigurationValid));
                }
            }
        }

        public bool IsHartFinalAssemblyNumberValid
        {
            get { return m_IsHartFinalAssemblyNumberValid; }
            set
            {
                if (SetProperty(ref m_IsHartFinalAssemblyNumberValid, value))
                {
                    RaisePropertyChanged(nameof(IsHartValid));
                    RaisePropertyChanged(nameof(IsConfigurationValid));
                }
            }
        }

        /// <summary>
        /// When the current sensor has no configurable CVD coefficients, the four CVD flags are
        /// ignored and this is true.
        /// </summary>
        public bool IsCvdValid => !SensorType.IsCallendarVanDusenConfigurable || (IsCvdR0Valid && IsCvdAValid && IsCvdBValid && IsCvdCValid);

        public bool IsCvdR0Valid
        {
            get { return m_IsCvdR0Valid; }
            set
            {
                if (SetProperty(ref m_IsCvdR0Valid, value))
                {
                    RaisePropertyChanged(nameof(IsCvdValid));
                    RaisePropertyChanged(nameof(IsConfigurationValid));
                }
            }
        }

        public bool IsCvdAValid
        {
            get { return m_IsCvdAValid; }
            set
            {
                if (SetProperty(ref m_IsCvdAValid, value))
                {
                    RaisePropertyChanged(nameof(IsCvdValid));
                    RaisePropertyChanged(nameof(IsConfigurationValid));
                }
            }
        }

        public bool IsCvdBValid
        {
            get { return m_IsCvdBValid; }
            set
            {
                if (SetProperty(ref m_IsCvdBValid, value))
                {
                    RaisePropertyChanged(nameof(IsCvdValid));
                    RaisePropertyChanged(nameof(IsConfigurationValid));
                }
            }
        }

        public bool IsCvdCValid
        {
            get { return m_IsCvdCValid; }
            set
            {
                if (SetProperty(ref m_IsCvdCValid, value))
                {
                    RaisePropertyChanged(nameof(IsCvdValid));
                    RaisePropertyChanged(nameof(IsConfigurationValid));
                }
            }
        }

        public bool IsLowerRangeValid
        {
            get { return m_IsLowerRangeValid; }
            set
            {
                if (SetProperty(ref m_IsLowerRangeValid, value))
                {
                    RaisePropertyChanged(nameof(IsErrorCorrectionValid));
                    RaisePropertyChanged(nameof(IsRangeValid));
                    RaisePropertyChanged(nameof(IsConfigurationValid));
                }
            }
        }

        public bool IsUpperRangeValid
        {
            get { return m_IsUpperRangeValid; }
            set
            {
                if (SetProperty(ref m_IsUpperRangeValid, value))
                {
                    RaisePropertyChanged(nameof(IsErrorCorrectionValid));
                    RaisePropertyChanged(nameof(IsRangeValid));
                    RaisePropertyChanged(nameof(IsConfigurationValid));
                }
            }
        }
        public bool IsErrorCorrectionLowerValid
        {
            get { return m_IsErrorCorrectionLowerValid; }
            set
            {
                if (SetProperty(ref m_IsErrorCorrectionLowerValid, value))
                {
                    RaisePropertyChanged(nameof(IsErrorCorrectionValid));
                    RaisePropertyChanged(nameof(IsConfigurationValid));
                }
            }
        }

        public bool IsErrorCorrectionUpperValid
        {
            get { return m_IsErrorCorrectionUpperValid; }
            set
            {
                if (SetProperty(ref m_IsErrorCorrectionUpperValid, value))
                {
                    RaisePropertyChanged(nameof(IsErrorCorrectionValid));
                    RaisePropertyChanged(nameof(IsConfigurationValid));
                }
            }
        }

        public bool IsErrorCorrectionMeasuredLowerValid
        {
            get { return m_IsErrorCorrectionMeasuredLowerValid; }
            set
            {
                if (SetProperty(ref m_IsErrorCorrectionMeasuredLowerValid, value))
                {
                    RaisePropertyChanged(nameof(IsErrorCorrectionValid));
                    RaisePropertyChanged(nameof(IsConfigurationValid));
                }
            }
        }

        public bool IsErrorCorrectionMeasuredUpperValid
        {
            get { return m_IsErrorCorrectionMeasuredUpperValid; }
            set
            {
                if (SetProperty(ref m_IsErrorCorrectionMeasuredUpperValid, value))
                {
                    RaisePropertyChanged(nameof(IsErrorCorrectionValid));
                    RaisePropertyChanged(nameof(IsConfigurationValid));
                }
            }
        }

        public bool IsTagValid
        {
            get { return m_IsTagValid; }
            set
            {
                if (SetProperty(ref m_IsTagValid, value))
                {
                    RaisePropertyChanged(nameof(IsTransmitterTagValid));
                    RaisePropertyChanged(nameof(IsConfigurationValid));
                }
            }
        }

        public bool IsUserSignValid
        {
            get { return m_IsUserSignValid; }
            set
            {
                if (SetProperty(ref m_IsUserSignValid, value))
                {
                    RaisePropertyChanged(nameof(IsTransmitterTagValid));
                    RaisePropertyChanged(nameof(IsConfigurationValid));
                }
            }
        }

        public bool IsMessageValid
        {
            get { return m_IsMessageValid; }
            set
            {
                if (SetProperty(ref m_IsMessageValid, value))
                {
                    RaisePropertyChanged(nameof(IsTransmitterTagValid));
                    RaisePropertyChanged(nameof(IsConfigurationValid));
                }
            }
        }

        public bool IsDescriptorValid
        {
            get { return m_IsDescriptorValid; }
            set
            {
                if (SetProperty(ref m_IsDescriptorValid, value))
                {
                    RaisePropertyChanged(nameof(IsTransmitterTagValid));
                    RaisePropertyChanged(nameof(IsConfigurationValid));
                }
            }
        }

        /// <summary>
        /// Reads the backing fields directly. It is re-notified from the IsLowerRangeValid and
        /// IsUpperRangeValid setters.
        /// </summary>
        public bool IsRangeValid => m_IsLowerRangeValid && m_IsUpperRangeValid;
        public bool IsErrorCorrectionValid => IsErrorCorrectionLowerValid && IsErrorCorrectionUpperValid && IsErrorCorrectionMeasuredLowerValid && IsErrorCorrectionMeasuredUpperValid;
        public bool IsHartValid => IsHartLongTagValid && IsHartFinalAssemblyNumberValid;
        public bool IsTransmitterTagValid => IsTagValid && IsUserSignValid && IsMessageValid && IsDescriptorValid;
        /// <summary>
        /// Combines the sensor-dependent flags. It is re-notified from the PtX, wire resistance and
        /// cold-junction flag setters.
        /// </summary>
        public bool IsSensorTypeValid => IsPtXResistanceSettingValid && IsWireResistanceValid && IsFixedColdJunctionTemperatureValid && IsCvdValid;

        /// <summary>
        /// The overall gate for the configuration. It is false if any single field flag in any of
        /// the five groups is false.
        /// </summary>
        public bool IsConfigurationValid => IsTransmitterTagValid && IsRangeValid && IsErrorCorrectionValid && IsSensorTypeValid && IsHartValid;

        public bool IsErrorCorrectionEnabled
        {
            get { return Transmitter.IsErrorCorrectionEnabled; }
            set
            {
                // Stores the flag first so the validators below see the new state. Disabling makes
                // each of them call ResetErrorCorrection and mark its field valid. Enabling checks
                // the current measured points and offsets against the sensor limits and the
                // maximum correction.
                if (Transmitter.IsErrorCorrectionEnabled == value)
                    return;
                Transmitter.IsErrorCorrectionEnabled = value;
                ValidateErrorCorrectionLower();
                ValidateErrorCorrectionUpper();
                ValidateErrorCorrectionMeasuredLower();
                ValidateErrorCorrectionMeasuredUpper();
                RaiseConfigPropertyChanged();
                RaisePropertyChanged(nameof(IsErrorCorrectionValid));
                RaisePropertyChanged(nameof(IsConfigurationValid));
            }
        }

        public bool IsWireResistanceConfigurable => SensorType.IsWireResistanceConfigurable;

        public bool IsWireResistanceValid
        {
            get { return m_IsWireResistanceValid; }
            set
            {
                if (SetProperty(ref m_IsWireResistanceValid, value))
                {
                    RaisePropertyChanged(nameof(IsSensorTypeValid));
                    RaisePropertyChanged(nameof(IsConfigurationValid));
                }
            }
        }

        public bool IsPtXResistanceSettingValid
        {
            get { return m_IsPtXResistanceSettingValid; }
            set
            {
                if (SetProperty(ref m_IsPtXResistanceSettingValid, value))
                {
                    RaisePropertyChanged(nameof(IsSensorTypeValid));
                    RaisePropertyChanged(nameof(IsConfigurationValid));
                }
            }
        }

        public bool IsFixedColdJunctionTemperatureValid
        {
            get { return m_IsFixedColdJunctionTemperatureValid; }
            set
            {
                if (SetProperty(ref m_IsFixedColdJunctionTemperatureValid, value))
                {
                    RaisePropertyChanged(nameof(IsSensorTypeValid));
                    RaisePropertyChanged(nameof(IsConfigurationValid));
                }
            }
        }

        public string CurrentTemperatureUnit
        {
            get
            {
                // If no transmitter is attached, the unit falls back to the one chosen in the
                // settings service.
                if (m_Transmitter == null)
                    return m_SettingsService.CurrentTemperatureUnit.DisplayName;
                return TemperatureUnitViewModel.GetDisplayName(m_Transmitter.Unit);
            }
        }

        public string CurrentUnit => SensorType.UnitDisplayName(m_Transmitter.Unit);
        public string HartLongTag
        {
            get { return Transmitter?.HartLongTag; } 
            set
            {
                // Validation runs before the equality check, so the flag is refreshed even when
                // the same text is entered again. The value is stored even when validation fails;
                // the flag, not the write, records the error.
                ValidateHartLongTag(value);
                if (Transmitter.HartLongTag == value)
                    return;
                Transmitter.HartLongTag = value;
                RaiseConfigPropertyChanged();
            }
        }

        public string HartFinalAssemblyNumber
        {
            // Displays the number in decimal. An unset transmitter shows null.
            get { return Transmitter?.HartFinalAssemblyNumber.ToString(); }
            set
            {
                uint hartFinalAssemblyNumber = 0;
                // Empty or whitespace input skips parsing and leaves the number at 0. Non-numeric
                // or out-of-uint text marks the field invalid and leaves the transmitter
                // unchanged.
                if (!string.IsNullOrWhiteSpace(value) && !uint.TryParse(value, out hartFinalAssemblyNumber))
                {
                    IsHartFinalAssemblyNumberValid = false;
                    return;
                }

                // Numbers that parse are stored even if they exceed MaxUInt24. For example,
                // 16777216 parses as a uint, is written to the transmitter and is flagged invalid.
                ValidateHartFinalAssemblyNumber(hartFinalAssemblyNumber);
                if (Transmitter.HartFinalAssemblyNumber == hartFinalAssemblyNumber)
                    return;
                Transmitter.HartFinalAssemblyNumber = hartFinalAssemblyNumber;
                RaiseConfigPropertyChanged();
            }
        }

        public string WireResistance
        {
            get { return m_WireResistanceValidator.ToString(Transmitter?.WireResistance); }
            set
            {
                // The field validator does the parsing. Text it rejects only clears the flag; the
                // stored resistance stays as it was.
                if (!m_WireResistanceValidator.TryUpdate(value, out double resistance))
                {
                    IsWireResistanceValid = false;
                    return;
                }
                
                ValidateWireResistance(resistance);
                // When the value matches within 1e-6, the property is re-notified without marking
                // dirty. The binding then re-reads the getter and shows the validator's formatted
                // text instead of the raw input.
                if (Transmitter.WireResistance.NearlyEqual(resistance, 1e-6))
                {
                    RaisePropertyChanged();
                    return;
                }
                Transmitter.WireResistance = resistance;
                RaiseConfigPropertyChanged();
            }
        }

        public string PtXResistance
        {
            get { return Transmitter?.PtXResistance.ToString("N0"); }
            set
            {
                // Unlike the validator-backed fields, this uses double.TryParse with the current
                // culture. The getter shows the value with no decimals.
                if (!double.TryParse(value, out double resistance))
                {
                    IsPtXResistanceSettingValid = false;
                    return;
                }

                // The 10–1000 check applies only when the current sensor allows a PtX resistance
                // setting; otherwise any parsed value is valid.
                ValidatePtxResistance(resistance);
                if (Transmitter.PtXResistance.NearlyEqual(resistance, 1e-6))
                {
                    RaisePropertyChanged();
                    return;
                }
                Transmitter.PtXResistance = resistance;
                RaiseConfigPropertyChanged();
            }
        }

        public string FixedColdJunctionTemperature
        {
            get
            {
                if (Transmitter == null)
                    return "0";
                // Stored in kelvin and shown in the transmitter's unit with no decimals, so 298.15
                // K in Celsius displays as 25.
                return $"{TemperatureConverter.ConvertValue(Transmitter.FixedColdJunctionTemperature, TemperatureUnit.Kelvin, Transmitter.Unit):N0}";
            }
            set
            {
                if (Transmitter == null)
                    return;

                if (!double.TryParse(value, out double temperature))
                {
                    IsFixedColdJunctionTemperatureValid = false;
                    return;
                }

                // Input is in the transmitter's unit and is stored in kelvin rounded to 2 decimals.
                // For example, 25 °C becomes 298.15.
                temperature = Math.Round(TemperatureConverter.ConvertValue(temperature, Transmitter.Unit, TemperatureUnit.Kelvin), 2);
                ValidateFixedColdJunctionTemperature(temperature);
                // Unlike the other numeric setters, an unchanged value returns without
                // re-notifying the property.
                if (Transmitter.FixedColdJunctionTemperature.NearlyEqual(temperature, double.Epsilon))
                    return;
                Transmitter.FixedColdJunctionTemperature = temperature;
                RaiseConfigPropertyChanged();
            }
        }

        public string CvdR0
        {
            get
            {
                if (Transmitter == null)
                    return "0";

                // R0 is displayed with no decimals. It is parsed with double.TryParse in the
                // current culture.
                return $"{Transmitter.CvdR0:N0}";
            }
            set
            {
                if (Transmitter == null)
                    return;

                if (!double.TryParse(value, out double cvdR0))
                {
                    IsCvdR0Valid = false;
                    return;
                }

                ValidateCvdR0(cvdR0);
                if (Transmitter.CvdR0.NearlyEqual(cvdR0, 1e-15))
                {
                    RaisePropertyChanged();
                    return;
                }
                Transmitter.CvdR0 = cvdR0;
                RaiseConfigPropertyChanged();
            }
        }

        public string CvdA
        {
            // The getter reads Transmitter without the null check the setter performs.
            get { return m_CvdAValidator.ToString(Transmitter.CvdA); }
            set
            {
                if (Transmitter == null)
                    return;

                // The scaled validator parses the text. Rejected text clears IsCvdAValid and keeps
                // the stored coefficient.
                if (!m_CvdAValidator.TryUpdate(value, out double cvdA))
                {
                    IsCvdAValid = false;
                    return;
                }

                ValidateCvdA(cvdA);
                // A 1e-15 tolerance lets small coefficients still register as changes. An
                // unchanged value only refreshes the displayed text.
                if (Transmitter.CvdA.NearlyEqual(cvdA, 1e-15))
                {
                    RaisePropertyChanged();
                    return;
                }
                Transmitter.CvdA = cvdA;
                RaiseConfigPropertyChanged();
            }
        }

        public string CvdB
        {
            get { return m_CvdBValidator.ToString(Transmitter.CvdB); }
            set
            {
                if (Transmitter == null)
                    return;

                // Same flow as CvdA, with B's own validator and scale factor.
                if (!m_CvdBValidator.TryUpdate(value, out double cvdB))
                {
                    IsCvdBValid = false;
                    return;
                }

                ValidateCvdB(cvdB);
                if (Transmitter.CvdB.NearlyEqual(cvdB, 1e-15))
                {
                    RaisePropertyChanged();
                    return;
                }
                Transmitter.CvdB = cvdB;
                RaiseConfigPropertyChanged();
            }
        }

        public string CvdC
        {
            get { return m_CvdCValidator.ToString(Transmitter.CvdC); }
            set
            {
                if (Transmitter == null)
                    return;

                // Same flow as CvdA, with C's own validator and scale factor.
                if (!m_CvdCValidator.TryUpdate(value, out double cvdC))
                {
                    IsCvdCValid = false;
                    return;
                }

                ValidateCvdC(cvdC);
                if (Transmitter.CvdC.NearlyEqual(cvdC, 1e-15))
                {
                    RaisePropertyChanged();
                    return;
                }
                Transmitter.CvdC = cvdC;
                RaiseConfigPropertyChanged();
            }
        }

        /// <summary>
        /// Displays the kelvin limit in the transmitter's unit with the unit name appended, e.g.
        /// "-40 °C" or "-40 °F" for the minimum and "85 °C" or "185 °F" for the maximum.
        /// </summary>
        public string FixedColdJunctionTemperatureMin => $"{TemperatureConverter.ConvertValue(m_FixedColdJunctionTemperatureMin, TemperatureUnit.Kelvin, Transmitter.Unit):N0} {CurrentTemperatureUnit}";
        public string FixedColdJunctionTemperatureMax => $"{TemperatureConverter.ConvertValue(m_FixedColdJunctionTemperatureMax, TemperatureUnit.Kelvin, Transmitter.Unit):N0} {CurrentTemperatureUnit}";

        public string RangeLower
        {
            // The range is converted through the sensor type rather than TemperatureConverter, so
            // sensors with non-temperature units use their own conversion.
            get { return m_RangeLowerValidator.ToString(SensorType.ConvertToUnit(Transmitter.RangeLower, Transmitter.Unit)); }
            set
            {
                if (!m_RangeLowerValidator.TryUpdate(value, out double rangeLower))
                {
                    IsLowerRangeValid = false;
                    return;
                }

                // The candidate is converted back to the stored unit and validated against the
                // current upper bound before it is stored. The equality check uses the converted
                // value.
                rangeLower = SensorType.ConvertFromUnit(rangeLower, Transmitter.Unit);
                ValidateLowerRange(rangeLower);
                if (Transmitter.RangeLower.NearlyEqual(rangeLower, 1e-15))
                {
                    RaisePropertyChanged();
                    return;
                }

                Transmitter.RangeLower = rangeLower;
                // The upper bound's validity depends on the lower bound, so it is rechecked once
                // the new lower value is stored. Otherwise a stale upper flag could remain set
                // after the lower bound moves past it.
                ValidateUpperRange(Transmitter.RangeUpper);
                RaiseConfigPropertyChanged();
            }
        }

        public string RangeUpper
        {
            get { return m_RangeUpperValidator.ToString(SensorType.ConvertToUnit(Transmitter.RangeUpper, Transmitter.Unit)); }
            set
            {
                if (!m_RangeUpperValidator.TryUpdate(value, out double rangeUpper))
                {
                    IsUpperRangeValid = false;
                    return;
                }

                rangeUpper = SensorType.ConvertFromUnit(rangeUpper, Transmitter.Unit);
                // Validated against the current lower bound before storing. After the store, the
                // lower bound is rechecked because its validity also depends on the upper value.
                ValidateUpperRange(rangeUpper);
                if (Transmitter.RangeUpper.NearlyEqual(rangeUpper, 1e-15))
                {
                    RaisePropertyChanged();
                    return;
                }

                Transmitter.RangeUpper = rangeUpper;
                ValidateLowerRange(Transmitter.RangeLower);
                RaiseConfigPropertyChanged();
            }
        }

        /// <summary>
        /// False when the sensor type defines no usable span. The SensorType setter then copies the
        /// sensor's limits into the transmitter range.
        /// </summary>
        public bool HasRange => SensorType.LowerLimit < SensorType.UpperLimit;

        public IDevice Device
        {
            get { return Transmitter; }
            // Any IDevice that is not a Transmitter throws InvalidCastException here; null passes
            // through.
            set { Transmitter = (Transmitter)value; }
        }

        public Transmitter Transmitter
        {
            get { return m_Transmitter; }
            set
            {
                // Device wraps Transmitter, so it is re-notified only when the reference actually
                // changes.
                if (SetProperty(ref m_Transmitter, value))
                    RaisePropertyChanged(nameof(Device));
            }
        }

        public List<ErrorIndicationViewModel> ErrorIndications { get; private set; }

        public string ConfigurationDate
        {
            get
            {
                // The stored date is parsed with the transmitter's date format and treated as
                // local time. If it cannot be parsed, an empty string is shown.
                if (!DateTime.TryParseExact(m_Transmitter.ConfigurationDate, Transmitter.DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out DateTime configurationDate))
                    return string.Empty;

                // "d" is the short date pattern of the current culture.
                return configurationDate.ToLocalTime().ToString("d");
            }
        }

        public string ConfigurationDateCounter => $"{ConfigurationDate} / {Transmitter.ConfigurationCounter}";

        public string HardwareFirmwareVersion => $"{Transmitter.HardwareVersion} / {Transmitter.FirmwareVersion}";

        public string Temperature
        {
            get
            {
                // All three ambient temperatures are stored in kelvin and shown rounded to whole
                // degrees in the transmitter's unit, ordered min / max / current.
                string min = string.Format("{0:N0} {1}", TemperatureConverter.ConvertValue(Transmitter.AmbientTemperatureMin, TemperatureUnit.Kelvin, Transmitter.Unit), CurrentTemperatureUnit);
                string max = string.Format("{0:N0} {1}", TemperatureConverter.ConvertValue(Transmitter.AmbientTemperatureMax, TemperatureUnit.Kelvin, Transmitter.Unit), CurrentTemperatureUnit);
                string current = string.Format("{0:N0} {1}", TemperatureConverter.ConvertValue(Transmitter.AmbientTemperatureCurrent, TemperatureUnit.Kelvin, Transmitter.Unit), CurrentTemperatureUnit);
                return $"{min} / {max} / {current}";
            }
        }

        public string LoopVoltage
        {
            get
            {
                // Readings below 1 V are shown as "0"; others get one decimal. For example, 12.34
                // V becomes "12.3" and 0.6 V becomes "0".
                string current = Transmitter.LoopVoltage < 1 ? "0" : string.Format("{0:N1}", Transmitter.LoopVoltage);
                return $"{Transmitter.LoopVoltageMax} V / {current} V";
            }
        }

        public string ConfigurationCounter => $"{m_Transmitter.ConfigurationCounter}";

        public string ErrorCorrectionMeasuredUpper
        {
            get
            {
                double value = TemperatureConverter.ConvertValue(Transmitter.ErrorCorrectionMeasuredUpper, TemperatureUnit.Kelvin, Transmitter.Unit);
                return m_ErrorCorrectionMeasuredUpperValidator.ToString(value);
            }
            set
            {
                // Rejected text clears the flag and leaves the stored point as it was. The value
                // is an absolute temperature, so it is converted with ConvertValue, including the
                // scale offset.
                if (!m_ErrorCorrectionMeasuredUpperValidator.TryUpdate(value, out double measuredUpper))
                {
                    IsErrorCorrectionMeasuredUpperValid = false;
                    return;
                }
                
                measuredUpper = TemperatureConverter.ConvertValue(measuredUpper, Transmitter.Unit, TemperatureUnit.Kelvin);
                // When the value is unchanged, the property is only refreshed and no validators
                // run.
                if (Transmitter.ErrorCorrectionMeasuredUpper.NearlyEqual(measuredUpper, 1e-15))
                {
                    RaisePropertyChanged();
                    return;
                }

                Transmitter.ErrorCorrectionMeasuredUpper = measuredUpper;
                // Both measured points set MaxErrorCorrection and the correction window, so all
                // four error-correction checks are rerun. ErrorCorrection is re-notified because
                // its displayed maximum changes.
                ValidateErrorCorrectionMeasuredUpper();
                ValidateErrorCorrectionMeasuredLower();
                ValidateErrorCorrectionLower();
                ValidateErrorCorrectionUpper();
                RaiseConfigPropertyChanged();
                RaisePropertyChanged(nameof(ErrorCorrection));
            }
        }

        public string ErrorCorrectionMeasuredLower
        {
            get
            {
                double value = TemperatureConverter.ConvertValue(Transmitter.ErrorCorrectionMeasuredLower, TemperatureUnit.Kelvin, Transmitter.Unit);
                return m_ErrorCorrectionMeasuredLowerValidator.ToString(value);
            }
            set
            {
                if (!m_ErrorCorrectionMeasuredLowerValidator.TryUpdate(value, out double measuredLower))
                {
                    IsErrorCorrectionMeasuredLowerValid = false;
                    return;
                }

                // Converted as an absolute temperature, the same way as the upper measured point.
                measuredLower = TemperatureConverter.ConvertValue(measuredLower, Transmitter.Unit, TemperatureUnit.Kelvin);
                if (Transmitter.ErrorCorrectionMeasuredLower.NearlyEqual(measuredLower, 1e-15))
                {
                    RaisePropertyChanged();
                    return;
                }

                Transmitter.ErrorCorrectionMeasuredLower = measuredLower;
                // Same cascade as the upper measured point: the span and window changed, so all
                // four checks are rerun and the maximum is refreshed.
                ValidateErrorCorrectionMeasuredUpper();
                ValidateErrorCorrectionMeasuredLower();
                ValidateErrorCorrectionLower();
                ValidateErrorCorrectionUpper();
                RaiseConfigPropertyChanged();
                RaisePropertyChanged(nameof(ErrorCorrection));
            }
        }

        public string ErrorCorrectionLower
        {
            get
            {
                // Offsets are temperature differences, so ConvertDifference scales without the
                // zero-point shift. For example, 1.8 °F corresponds to 1 K, and 1 °C to 1 K.
                double difference = TemperatureConverter.ConvertDifference(Transmitter.ErrorCorrectionLower, TemperatureUnit.Kelvin, Transmitter.Unit);
                return m_ErrorCorrectionLowerValidator.ToString(difference);
            }
            set
            {
                if (!m_ErrorCorrectionLowerValidator.TryUpdate(value, out double lower))
                {
                    IsErrorCorrectionLowerValid = false;
                    return;
                }

                // The offset is converted back to a kelvin difference before it is compared and
                // stored.
                lower = TemperatureConverter.ConvertDifference(lower, Transmitter.Unit, TemperatureUnit.Kelvin);

                if (Transmitter.ErrorCorrectionLower.NearlyEqual(lower, 1e-15))
                {
                    RaisePropertyChanged();
                    return;
                }

                // After storing, only this offset's own check is rerun here.
                Transmitter.ErrorCorrectionLower = lower;
                ValidateErrorCorrectionLower();
                RaiseConfigPropertyChanged();
            }
        }

        public string ErrorCorrectionUpper
        {
            get
            {
                double difference = TemperatureConverter.ConvertDifference(Transmitter.ErrorCorrectionUpper, TemperatureUnit.Kelvin, Transmitter.Unit);
                return m_ErrorCorrectionUpperValidator.ToString(difference);
            }
            set
            {
                if (!m_ErrorCorrectionUpperValidator.TryUpdate(value, out double upper))
                {
                    IsErrorCorrectionUpperValid = false;
                    return;
                }

                // Converted back to a kelvin difference, like the lower offset.
                upper = TemperatureConverter.ConvertDifference(upper, Transmitter.Unit, TemperatureUnit.Kelvin);

                if (Transmitter.ErrorCorrectionUpper.NearlyEqual(upper, 1e-15))
                {
                    RaisePropertyChanged();
                    return;
                }

                // After storing, only this offset's own check is rerun here.
                Transmitter.ErrorCorrectionUpper = upper;
                ValidateErrorCorrectionUpper();
                RaiseConfigPropertyChanged();
            }
        }

        /// <summary>
        /// The sensor's limits and minimum span are formatted by the sensor type itself in the
        /// transmitter's unit, followed by the sensor's own unit name.
        /// </summary>
        public string SensorLowerLimit => $"{SensorType.FormatValue(SensorType.LowerLimit, Transmitter.Unit)} {CurrentUnit}";
        public string SensorUpperLimit => $"{SensorType.FormatValue(SensorType.UpperLimit, Transmitter.Unit)} {CurrentUnit}";
        public string SensorMinSpan => $"{SensorType.FormatMinSpan(Transmitter.Unit)} {CurrentUnit}";
        public string Name => Transmitter.Metadata.Name;
        /// <summary>
        /// The product ID is preferred over the metadata name when it is present.
        /// </summary>
        public string NameSerialNumber => string.IsNullOrEmpty(Transmitter.ProductId) ? $"{Name} / {Transmitter.SerialNumber}" : $"{Transmitter.ProductId} / {Transmitter.SerialNumber}";
        public string TransmitterTag => $"{Transmitter.Tag} / {Transmitter.UserSign}";
        /// <summary>
        /// Empty when the transmitter has no HART support, so the view shows nothing.
        /// </summary>
        public string HartInfo => IsHartSupported ? $"{Transmitter.HartLongTag} / ADR:{Transmitter.HartPollingAddress}" : string.Empty;
        /// <summary>
        /// Uses the formatted field getters, so it matches the range text boxes.
        /// </summary>
        public string Range => $"{RangeLower}...{RangeUpper} {CurrentUnit}";

        public string Output
        {
            get
            {
                CurrentLoopViewModel currentLoopViewModel;
                // A zero OutputInverted keeps low/high current order. Any other value swaps the
                // two values before they are formatted.
                if (Transmitter.OutputInverted == 0)
                    currentLoopViewModel = new CurrentLoopViewModel(Transmitter.SpanLowCurrentLoopValue, Transmitter.SpanHighCurrentLoopValue);
                else
                    currentLoopViewModel = new CurrentLoopViewModel(Transmitter.SpanHighCurrentLoopValue, Transmitter.SpanLowCurrentLoopValue);

                return $"{currentLoopViewModel} / Filter = {Transmitter.FilterLevel} sec";
            }
        }

        public string ErrorMonitoringValue
        {
            get
            {
                // Each disabled check shows "Disabled". An enabled check shows the short name of
                // the ErrorIndications entry matching the configured indication.
                string sensorBreak = Transmitter.IsSensorBreakEnabled ? ErrorIndications.Where(x => x.ErrorIndication == Transmitter.SensorBreak).FirstOrDefault().DisplayNameShort : "Disabled";
                string shortCircuit = Transmitter.IsSensorShortCircuitEnabled ? ErrorIndications.Where(x => x.ErrorIndication == Transmitter.SensorShortCircuit).FirstOrDefault().DisplayNameShort : "Disabled";
                return $"{sensorBreak} / {shortCircuit}";
            }
        }

        public string UserSign
        {
            get { return Transmitter.UserSign; }
            set
            {
                // Validated before the equality check so the flag is refreshed on every edit. The
                // initial check in the constructor uses the settings service's user sign, not the
                // transmitter's.
                ValidateUserSign(value);
                if (Transmitter.UserSign == value)
                    return;

                Transmitter.UserSign = value;
                RaiseConfigPropertyChanged();
            }
        }

        public string Tag
        {
            get { return Transmitter.Tag; }
            set
            {
                // As with the other text fields, the tag is stored even when invalid; IsTagValid
                // records the result.
                ValidateTag(value);
                if (Transmitter.Tag == value)
                    return;

                Transmitter.Tag = value;
                RaiseConfigPropertyChanged();
            }
        }

        public string Message
        {
            get { return Transmitter.Message; }
            set
            {
                // Validated against the message rules only when the transmitter supports message
                // and descriptor.
                ValidateMessage(value);
                if (Transmitter.Message == value)
                    return;

                Transmitter.Message = value;
                RaiseConfigPropertyChanged();
            }
        }

        public string Descriptor
        {
            get { return Transmitter.Descriptor; }
            set
            {
                // Same flow as Message, with the 16-character descriptor limit.
                ValidateDescriptor(value);
                if (Transmitter.Descriptor == value)
                    return;

                Transmitter.Descriptor = value;
                RaiseConfigPropertyChanged();
            }
        }

        /// <summary>
        /// Shows the maximum correction rounded down to whole units. For example, measured points
        /// of 273.15 K and 373.15 K give 0.1 × 100 = 10 K, unless the transmitter caps it lower.
        /// That shows as ±10 °C, or ±18 °F since 10 K × 1.8 = 18.
        /// </summary>
        public string ErrorCorrection => $"Max possible error correction is +- {Math.Floor(Math.Abs(TemperatureConverter.ConvertDifference(MaxErrorCorrection, TemperatureUnit.Kelvin, Transmitter.Unit))):N0} {CurrentTemperatureUnit}";

        private double MaxErrorCorrection
        {
            get
            {
                // The allowed offset magnitude is a tenth of the measured span, capped at the
                // transmitter's own maximum. Both values are kelvin differences.
                double maxErrorCorrection = ValidationEpsilon * (Transmitter.ErrorCorrectionMeasuredUpper - Transmitter.ErrorCorrectionMeasuredLower);
                if (maxErrorCorrection > Transmitter.MaxErrorCorrection)
                    maxErrorCorrection = Transmitter.MaxErrorCorrection;
                return maxErrorCorrection;
            }
        }
        #endregion

        #region Validation

        /// <summary>
        /// Serves two purposes: a 0.1 K tolerance on the sensor limits for measured points, and the
        /// 10 % factor in MaxErrorCorrection.
        /// </summary>
        private const double ValidationEpsilon = 0.1; // Kelvin

        private bool ValidateLowerRange(double rangeLower)
        {
            // The sensor type decides validity from the candidate lower bound and the currently
            // stored upper bound.
            IsLowerRangeValid = SensorType.IsRangeLowerValid(rangeLower, Transmitter.RangeUpper);
            return IsLowerRangeValid;
        }

        private bool ValidateUpperRange(double rangeUpper)
        {
            IsUpperRangeValid = SensorType.IsRangeUpperValid(Transmitter.RangeLower, rangeUpper);
            return IsUpperRangeValid;
        }

        private bool ValidateErrorCorrectionLower()
        {
            // While error correction is off, the stored values are reset to defaults and the field
            // is treated as valid.
            if (!IsErrorCorrectionEnabled)
            {
                ResetErrorCorrection();
                IsErrorCorrectionLowerValid = true;
                return true;
            }

            // The offset must lie within ±MaxErrorCorrection, bounds included. For example, with a
            // 10 K maximum, an offset of −10 is accepted and −10.01 is rejected.
            if (Transmitter.ErrorCorrectionLower > MaxErrorCorrection || Transmitter.ErrorCorrectionLower < -MaxErrorCorrection)
            {
                IsErrorCorrectionLowerValid = false;
                return false;
            }

            // The corrected window runs from the higher of the lower point and its corrected value
            // to the lower of the upper point and its corrected value. For example, 273.15 and
            // 373.15 with offsets +5 and −5 give 278.15 < 368.15, so the window is valid. If it
            // collapses to empty or a single point, the offset is invalid.
            double minTemperature = Math.Max(Transmitter.ErrorCorrectionMeasuredLower, Transmitter.ErrorCorrectionMeasuredLower + Transmitter.ErrorCorrectionLower);
            double maxTemperature = Math.Min(Transmitter.ErrorCorrectionMeasuredUpper, Transmitter.ErrorCorrectionMeasuredUpper + Transmitter.ErrorCorrectionUpper);
            if (minTemperature >= maxTemperature)
            {
                IsErrorCorrectionLowerValid = false;
                return false;
            }

            IsErrorCorrectionLowerValid = true;
            return true;
        }

        private bool ValidateErrorCorrectionUpper()
        {
            if (!IsErrorCorrectionEnabled)
            {
                ResetErrorCorrection();
                IsErrorCorrectionUpperValid = true;
                return true;
            }

            // Same ±MaxErrorCorrection bound as the lower offset, applied to the upper offset.
            if (Transmitter.ErrorCorrectionUpper > MaxErrorCorrection || Transmitter.ErrorCorrectionUpper < -MaxErrorCorrection)
            {
                IsErrorCorrectionUpperValid = false;
                return false;
            }

            // The same window test as for the lower offset, so one bad offset can invalidate both
            // flags once both validators have run.
            double minTemperature = Math.Max(Transmitter.ErrorCorrectionMeasuredLower, Transmitter.ErrorCorrectionMeasuredLower + Transmitter.ErrorCorrectionLower);
            double maxTemperature = Math.Min(Transmitter.ErrorCorrectionMeasuredUpper, Transmitter.ErrorCorrectionMeasuredUpper + Transmitter.ErrorCorrectionUpper);
            if (minTemperature >= maxTemperature)
            {
                IsErrorCorrectionUpperValid = false;
                return false;
            }

            IsErrorCorrectionUpperValid = true;
            return true;
        }

        private bool ValidateErrorCorrectionMeasuredLower()
        {
            if (!IsErrorCorrectionEnabled)
            {
                ResetErrorCorrection();
                IsErrorCorrectionMeasuredLowerValid = true;
                return true;
            }

            // The lower measured point may sit up to 0.1 K below the sensor's lower limit before
            // it is rejected.
            if (Transmitter.ErrorCorrectionMeasuredLower < SensorType.LowerLimit - ValidationEpsilon)
            {
                IsErrorCorrectionMeasuredLowerValid = false;
                return false;
            }

            if (Transmitter.ErrorCorrectionMeasuredUpper - Transmitter.ErrorCorrectionMeasuredLower + 273.15 < SensorType.MinSpan)
            {
                IsErrorCorrectionMeasuredLowerValid = false;
                return false;
            }

            IsErrorCorrectionMeasuredLowerValid = true;
            return true;
        }

        private bool ValidateErrorCorrectionMeasuredUpper()
        {
            if (!IsErrorCorrectionEnabled)
            {
                ResetErrorCorrection();
                IsErrorCorrectionMeasuredUpperValid = true;
                return true;
            }

            // The upper measured point may sit up to 0.1 K above the sensor's upper limit before
            // it is rejected.
            if (Transmitter.ErrorCorrectionMeasuredUpper > SensorType.UpperLimit + ValidationEpsilon)
            {
                IsErrorCorrectionMeasuredUpperValid = false;
                return false;
            }

            if (Transmitter.ErrorCorrectionMeasuredUpper - Transmitter.ErrorCorrectionMeasuredLower + 273.15 < SensorType.MinSpan)
            {
                IsErrorCorrectionMeasuredUpperValid = false;
                return false;
            }

            IsErrorCorrectionMeasuredUpperValid = true;
            return true;
        }

        private void ResetErrorCorrection()
        {
            // Defaults are 273.15 K (0 °C) and 373.15 K (100 °C) with zero offsets, giving a 100 K
            // span. The display properties are re-notified, but IsDirty is not set.
            Transmitter.ErrorCorrectionMeasuredLower = 273.15;
            Transmitter.ErrorCorrectionMeasuredUpper = 373.15;
            Transmitter.ErrorCorrectionLower = 0;
            Transmitter.ErrorCorrectionUpper = 0;
            RaisePropertyChanged(nameof(ErrorCorrectionMeasuredLower));
            RaisePropertyChanged(nameof(ErrorCorrectionMeasuredUpper));
            RaisePropertyChanged(nameof(ErrorCorrectionLower));
            RaisePropertyChanged(nameof(ErrorCorrectionUpper));
        }

        private bool ValidatePtxResistance(double ptxResistance)
        {
            // The 10–1000 limits, bounds included, apply only to sensors with a configurable PtX
            // resistance. For other sensors any value is accepted.
            if (SensorType.IsPtXResistanceConfigurable)
            {
                if (ptxResistance < 10 || ptxResistance > 1000)
                {
                    IsPtXResistanceSettingValid = false;
                    return false;
                }
            }

            IsPtXResistanceSettingValid = true;
            return true;
        }

        private bool ValidateWireResistance(double resistance)
        {
            // Accepts 0 to 100 inclusive, independent of the sensor type.
            if (resistance < 0 || resistance > 100)
                IsWireResistanceValid = false;
            else            
                IsWireResistanceValid = true;
            return true;
        }

        private bool ValidateCvdR0(double cvdR0)
        {
            IsCvdR0Valid = true;
            return true;
        }

        private bool ValidateCvdA(double cvdA)
        {
            IsCvdAValid = true;
            return true;
        }

        private bool ValidateCvdB(double cvdB)
        {
            IsCvdBValid = true;
            return true;
        }

        private bool ValidateCvdC(double cvdC)
        {
            IsCvdCValid = true;
            return true;
        }

        private bool ValidateFixedColdJunctionTemperature(double temperature)
        {
            // The kelvin range check applies only when the sensor type makes the cold-junction
            // temperature configurable. Otherwise the field is always valid.
            if (SensorType.IsColdJunctionTemperatureConfigurable)
            {
                if (temperature < m_FixedColdJunctionTemperatureMin || temperature > m_FixedColdJunctionTemperatureMax)
                {
                    IsFixedColdJunctionTemperatureValid = false;
                    return false;
                }
            }

            IsFixedColdJunctionTemperatureValid = true;
            return true;
        }

        private bool ValidateHartLongTag(string hartLongTag)
        {
            // With HART support, the long tag must have 1 to 32 characters that all pass the
            // Latin-1 check. Without HART, any tag is accepted.
            if (IsHartSupported && (hartLongTag.Length == 0 || hartLongTag.Length > 32 || !StringUtils.IsLatin1(hartLongTag)))
            {
                IsHartLongTagValid = false;
                return false;
            }

            IsHartLongTagValid = true;
            return true;
        }

        private bool ValidateHartFinalAssemblyNumber(uint hartFinalAssemblyNumber)
        {
            // Without HART support, any number is accepted.
            if (IsHartSupported && hartFinalAssemblyNumber > MaxUInt24)
            {
                IsHartFinalAssemblyNumberValid = false;
                return false;
            }

            IsHartFinalAssemblyNumberValid = true;
            return true;
        }

        private bool ValidateTag(string tag)
        {
            // An empty or null tag is valid. Otherwise it must have at most 8 characters and pass
            // StringUtils.IsPackedAscii with a limit of 8.
            if (!string.IsNullOrEmpty(tag) && (tag.Length > 8 || !StringUtils.IsPackedAscii(tag, 8)))
            {
                IsTagValid = false;
                return false;
            }

            IsTagValid = true;
            return true;
        }

        private bool ValidateUserSign(string userSign)
        {
            // An empty or null user sign is valid. Otherwise it must have at most 8 characters and
            // pass the ASCII check, whether or not HART is supported.
            if (!string.IsNullOrEmpty(userSign) && (userSign.Length > 8 || !StringUtils.IsAscii(userSign)))
            {
                IsUserSignValid = false;
                return false;
            }

            IsUserSignValid = true;
            return true;
        }

        private bool ValidateMessage(string message)
        {
            // Checked only when the transmitter supports message and descriptor. An empty message
            // is valid; otherwise it needs at most 32 characters and must pass IsPackedAscii with
            // a limit of 32.
            if (IsMessageAndDescriptorSupported && (!string.IsNullOrEmpty(message) && (message.Length > 32 || !StringUtils.IsPackedAscii(message, 32))))
            {
                IsMessageValid = false;
                return false;
            }

            IsMessageValid = true;
            return true;
        }

        private bool ValidateDescriptor(string descriptor)
        {
            // Same rule as Message, with a limit of 16 characters.
            if (IsMessageAndDescriptorSupported && (!string.IsNullOrEmpty(descriptor) && (descriptor.Length > 16 || !StringUtils.IsPackedAscii(descriptor, 16))))
            {
                IsDescriptorValid = false;
                return false;
            }

            IsDescriptorValid = true;
            return true;
        }

        private void SetCvdDefaults()
        {
            // The transmitter writes its default coefficients first. The three scaled validators
            // are then reset, and all four CVD properties are re-notified so the view re-reads the
            // new values.
            m_Transmitter.SetCvdDefaults();
            m_CvdAValidator.Reset();
            m_CvdBValidator.Reset();
            m_CvdCValidator.Reset();
            RaisePropertyChanged(nameof(CvdA));
            RaisePropertyChanged(nameof(CvdB));
            RaisePropertyChanged(nameof(CvdC));
            RaisePropertyChanged(nameof(CvdR0));
        }

        #endregion Validation
    }
}
