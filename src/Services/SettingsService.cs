/*
 * Exposes app settings that are read from and written to Xamarin.Essentials Preferences on each
 * access, with a default supplied when a key is unset. The sampling interval is stored as an index
 * into SupportedSamplingIntervals. The temperature unit is cached in a field after its first read.
 * ConnectionType is the only property here that raises a change notification, and Password exists
 * only in memory.
 */
using System;
using Prism.Mvvm;
using Xamarin.Essentials;

using MineTra.Utilities;
using MineTra.ViewModels;

namespace MineTra.Services
{
    public sealed class SettingsService : BindableBase, ISettingsService
    {
        TemperatureUnitViewModel m_CurrentTemperatureUnit;
        public event EventHandler? ShowSettingsEvent;

        /// <summary>
        /// The array order is part of the stored format, because preferences keep an index into it.
        /// Reordering it would change the meaning of saved values.
        /// </summary>
        public SamplingInterval[] SupportedSamplingIntervals { get; private set; }

        private readonly int MaxUserSignLength = 8;
        public SettingsService()
        {
            // Interval values are in milliseconds, for example 60000 for "1 minute".
            SupportedSamplingIntervals = new SamplingInterval[]
            {
                new SamplingInterval("Fastest", 1000),
                new SamplingInterval("5 seconds", 5000),
                new SamplingInterval("10 seconds", 10000),
                new SamplingInterval("15 seconds", 15000),
                new SamplingInterval("30 seconds", 30000),
                new SamplingInterval("1 minute", 60000),
                new SamplingInterval("5 minutes", 300000),
                new SamplingInterval("15 minutes", 900000)
            };
            SupportedConnectionTypes = new ConnectionType[] { ConnectionType.Bluetooth, ConnectionType.Nfc };
        }

        public SamplingInterval SamplingInterval
        {
            get
            {
                // Defaults to index 0, which is 1000 ms. An index at or past the end of the array
                // also falls back to 0.
                int index = Preferences.Get("SamplingInterval", 0);

                if (index >= SupportedSamplingIntervals.Length)
                {
                    index = 0;
                }

                return SupportedSamplingIntervals[index];
            }
            set
            {
                // Matched by Interval value only, so any SamplingInterval with 5000 stores index
                // 1. An unsupported value throws and leaves the stored index unchanged.
                int index = Array.FindIndex(SupportedSamplingIntervals, (x) => x.Interval == value.Interval);
                if (index == -1)
                {
                    throw new IndexOutOfRangeException("Interval not supported");
                }

                Preferences.Set("SamplingInterval", index);
            }
        }

        public int MonitoringViewIndex
        {
            get => Preferences.Get("MonitoringViewIndex", 0);
            set => Preferences.Set("MonitoringViewIndex", value);
        }


        public string ConnectedDevice
        {
            get => Preferences.Get("ConnectedDevice", string.Empty);
            set => Preferences.Set("ConnectedDevice", value);
        }

        public ConnectionType ConnectionType
        {
            // Stored as an int. When unset, this returns the enum member whose value is 1.
            get => (ConnectionType)Preferences.Get("ConnectionType", 1);
            set
            {
                Preferences.Set("ConnectionType", (int)value);
                // Bound views learn of the change only through this notification.
                RaisePropertyChanged("ConnectionType");
            }
        }

        public ConnectionType[] SupportedConnectionTypes { get; private set; }

        /// <summary>
        /// Not persisted, so it is lost when the app restarts.
        /// </summary>
        public string Password { get; set; }

        public bool IsFirstAppLaunch
        {
            get => Preferences.Get("IsFirstAppLaunch", true);
            set => Preferences.Set("IsFirstAppLaunch", value);
        }

        public bool HasShownMonitoringInfo
        {
            get => Preferences.Get("HasShownMonitoringInfo", false);
            set => Preferences.Set("HasShownMonitoringInfo", value);
        }

        public string UserSign
        {
            get => Preferences.Get("UserSign", string.Empty);
            // Stored cut to MaxUserSignLength (8) characters through Truncate.
            set => Preferences.Set("UserSign", value.Truncate(MaxUserSignLength));
        }

        public string DefaultEmail
        {
            get => Preferences.Get("DefaultEmail", string.Empty);
            set => Preferences.Set("DefaultEmail", value);
        }

        public bool BlePermissionGranted
        {
            get => Preferences.Get("BlePermissingGranted", false);
            set => Preferences.Set("BlePermissingGranted", value);
        }

        public bool LocationPermissionGranted
        {
            get => Preferences.Get("LocationPermissionGranted", false);
            set => Preferences.Set("LocationPermissionGranted", value);
        }

        /// <summary>
        /// Built once from the stored DisplayName, or "°C" when unset, then cached. The setter
        /// stores DisplayName so the unit can be rebuilt on the next start.
        /// </summary>
        public TemperatureUnitViewModel CurrentTemperatureUnit
        {
            get
            {
                if (m_CurrentTemperatureUnit == null)
                {
                    string temperatureUnitSetting = Preferences.Get("CurrentTemperatureUnit", "°C");
                    m_CurrentTemperatureUnit = new TemperatureUnitViewModel(temperatureUnitSetting);
                }
                
                return m_CurrentTemperatureUnit;
            }
            set
            {
                m_CurrentTemperatureUnit = value;
                Preferences.Set("CurrentTemperatureUnit", m_CurrentTemperatureUnit.DisplayName);
            }
        }

        public bool IsLicenseAccepted
        {
            get 
            {
                // Acceptance counts only for the build it was recorded for. After a new build this
                // is false until set again, and setting it stores the current build string.
                string acceptedVersion = Preferences.Get("licenseAccepted", "NotSet");
                return AppInfo.BuildString == acceptedVersion; 
            }

            set
            {
                Preferences.Set("licenseAccepted", AppInfo.BuildString); 
            }
        }

        public bool IsPermissionDone
        {
            get { return Preferences.Get("IsPermissionDone", false); }
            set { Preferences.Set("IsPermissionDone", value); }
        }
    }
}
