/*
 * Sensor settings page for the transmitter carried by a TransmitterViewModel received on
 * navigation. A transmitter offers several sensor type entries, and one name can have several
 * entries that differ only by wire count; SelectedSensorType is the chosen entry and is copied
 * into TransmitterViewModel.SensorType. Changing it rebuilds the wire and cold junction option
 * lists and raises change notifications for the derived flags, which read through
 * TransmitterViewModel. Choosing another name goes through the SelectSensorTypeView dialog, while
 * choosing another wire count picks the entry with the same name and that count. OnNavigatedTo
 * must set TransmitterViewModel before most members are used.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using MineTra.Services;
using MineTra.Transmitters;
using MineTra.Utilities;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace MineTra.ViewModels
{
    /// <summary>
    /// Wraps a wire count for a picker; ToString gives the text shown, e.g. 3 becomes "3-wires".
    /// </summary>
    public class SensorWireViewModel
    {
        private readonly int wires;

        public int Wires
        {
            get { return wires; }
        }

        public SensorWireViewModel(int wires)
        {
            this.wires = wires;
        }

        public override string ToString()
        {
            return String.Format("{0}-wires", wires);
        }

    };

    /// <summary>
    /// Wraps a cold junction temperature type for a picker and shows it by its enum member name.
    /// </summary>
    public class CjcTypeViewModel
    {
        private readonly ColdJunctionTemperatureType _cjcType;

        public ColdJunctionTemperatureType CjcType
        {
            get
            {
                return _cjcType;
            }
        }

        public CjcTypeViewModel(ColdJunctionTemperatureType cjcType)
        {
            this._cjcType = cjcType;
        }

        public override string ToString()
        {
            return _cjcType.ToString();
        }
    };

    public class SensorTypeViewModel : BaseNavigationViewModel
    {
        private readonly ISettingsService m_SettingsService;

        private TransmitterViewModel m_TransmitterViewModel;

        private Prism.Services.Dialogs.IDialogService m_PrismDialogService;

        private SensorType m_SelectedSensorType;

        public SensorTypeViewModel(INavigationService navigationService, IEventAggregator eventAggregator, ISettingsService settingsService, Prism.Services.Dialogs.IDialogService prismDialogService) : base(navigationService, eventAggregator)
        {
            this.m_SettingsService = settingsService;
            this.m_PrismDialogService = prismDialogService;
            this.SelectSensorTypeCommand = new DelegateCommand(new Action(SelectSensorType));
            // Both option lists start empty and are filled when a sensor type entry is selected.
            this.WireOptions = new ObservableCollection<SensorWireViewModel>();
            this.CjcOptions = new ObservableCollection<CjcTypeViewModel>();
            this.Title = "Sensor settings";
        }

        public TransmitterViewModel TransmitterViewModel
        {
            get { return this.m_TransmitterViewModel; }
            private set { SetProperty(ref m_TransmitterViewModel, value); }
        }

        #region Commands

        public ICommand SelectSensorTypeCommand { get; private set; }

        #endregion

        #region Wires

        public ObservableCollection<SensorWireViewModel> WireOptions { get; internal set; }

        /// <summary>
        /// The wire picker is only shown when the selected name has more than one wire variant.
        /// </summary>
        public bool IsWiresSettingsAvailable
        {
            get
            {
                return this.WireOptions.Count > 1;
            }
        }

        public SensorWireViewModel WireOptionsSelect
        {
            get
            {
                // Null when no option has the selected entry's wire count, including when no entry
                // is selected.
                return this.WireOptions.Where((SensorWireViewModel x) => x.Wires == this.SelectedSensorType?.Wires).FirstOrDefault();
            }
            set
            {
                var wires = value.Wires;
                var sensorName = this.SelectedSensorTypeName;                
                // Looks for the entry with the current name and the chosen wire count; e.g.
                // choosing 4 for a name with 2- and 4-wire entries finds the 4-wire entry. If
                // there is no such entry, the selection stays as it was.
                var sensorType = this.TransmitterViewModel.Transmitter.SensorTypes.Where((SensorType sensorType) => sensorType.Name == sensorName && sensorType.Wires == wires).FirstOrDefault();
                if (sensorType != null) {
                    SelectedSensorType = sensorType;
                    RaisePropertyChanged("WireOptionsSelect");
                }
            }
        }

        public SensorType SelectedSensorType
        {
            get
            {
                return this.m_SelectedSensorType;
            }
            set
            {
                // SetProperty returns false when the value equals the current one, so reselecting
                // the same entry rebuilds nothing and raises nothing.
                if(SetProperty(ref m_SelectedSensorType, value))
                {
                    this.TransmitterViewModel.SensorType = value;
                    // Wire counts of every entry sharing the new name, in the transmitter's order.
                    List<int> wires = this.TransmitterViewModel.Transmitter.SensorTypes.Where((SensorType sensorType) => sensorType.Name == value.Name).Select(x => x.Wires).ToList();

                    List<int> currentWires = this.WireOptions.Select(x => x.Wires).ToList();

                    List<ColdJunctionTemperatureType> cjcList = value.ColdJunctionTemperatureTypes.ToList();

                    // Cold junction options are rebuilt on every change, and
                    // ColdJunctionTemperatureTypeSelect is then raised so the picker re-reads the
                    // transmitter's current type against the new list.
                    this.CjcOptions.Clear();
                    foreach (var x in cjcList)
                    {
                        this.CjcOptions.Add(new CjcTypeViewModel(x));
                    }
                    this.RaisePropertyChanged("ColdJunctionTemperatureTypeSelect");

                    // The wire list is replaced only when it differs, order included. Moving from
                    // the 2-wire to the 3-wire entry of a name whose counts are [2, 3, 4] keeps
                    // the same option objects, so the picker is not reset.
                    if (!wires.SequenceEqual(currentWires))
                    {
                        this.WireOptions.Clear();
                        wires.ForEach(x => this.WireOptions.Add(new SensorWireViewModel(x)));
                        this.RaisePropertyChanged("WireOptionsSelect");
                    }
                    // These notifications cover getters that read through TransmitterViewModel or
                    // SelectedSensorType and have no setter of their own to raise them.
                    this.RaisePropertyChanged("SelectedSensorTypeName");
                    this.RaisePropertyChanged("SelectedWires");
                    this.RaisePropertyChanged("IsWireResistanceConfigurable");
                    this.RaisePropertyChanged("IsColdJunctionTemperatureSettingsAvailable");
                    this.RaisePropertyChanged("IsPtXResistanceSettingAvailable");
                    this.RaisePropertyChanged("IsWiresSettingsAvailable");
                    this.RaisePropertyChanged("IsCallendarVanDusenSettingsAvailable");
                    this.RaisePropertyChanged("SelectedColdJunctionTemperatureType");
                    this.RaisePropertyChanged("WiringPicture");
                    this.RaisePropertyChanged("HasWiringPicture");
                    this.RaisePropertyChanged("TransmitterViewModel");
                    this.RaisePropertyChanged("IsFixedColdJunctionTemperatureSettingAvailable");
                    this.RaisePropertyChanged("IsColdJunctionTemperatureSettingsAvailable");
                }
            }
        }

        public string SelectedSensorTypeName
        {
            get
            {
                return this.SelectedSensorType?.Name;
            }
        }

        public int? SelectedWires
        {
            get
            {
                return this.SelectedSensorType?.Wires;
            }
        }

        #endregion

        #region Cold Junction Temperature types

        public ObservableCollection<CjcTypeViewModel> CjcOptions { get; internal set; }

        public CjcTypeViewModel ColdJunctionTemperatureTypeSelect
        {
            get
            {
                // Resolves the option matching the transmitter's stored type; null when there is
                // no transmitter or that type is not among the current options.
                ColdJunctionTemperatureType? cjc = this.TransmitterViewModel?.Transmitter?.ColdJunctionTemperatureType;
                return this.CjcOptions.Where(x => x.CjcType == cjc).FirstOrDefault();
            }
            set
            {
                // The setter ignores the assignment when there is no transmitter, when the type is
                // unchanged or when the value is null. Otherwise it stores the type and swaps in
                // the wiring picture the sensor type gives for it.
                if (this.TransmitterViewModel?.Transmitter == null)
                {
                    return;
                }

                if (this.TransmitterViewModel?.Transmitter?.ColdJunctionTemperatureType == value?.CjcType)
                {
                    return;
                }

                if (value == null)
                {
                    return;
                }

                this.TransmitterViewModel.Transmitter.ColdJunctionTemperatureType = value.CjcType;
                // The wiring picture depends on the cold junction type, so it is recomputed here,
                // and WiringPicture and HasWiringPicture are raised below.
                this.TransmitterViewModel.WiringPicture = this.TransmitterViewModel.SensorType.GetWiringPicture(value.CjcType);
                this.RaisePropertyChanged("IsColdJunctionTemperatureSettingsAvailable");
                this.RaisePropertyChanged("IsFixedColdJunctionTemperatureSettingAvailable");
                this.RaisePropertyChanged("WiringPicture");
                this.RaisePropertyChanged("HasWiringPicture");
            }
        }

        /// <summary>
        /// This flag and the availability flags below return false until TransmitterViewModel is
        /// set; after that they read the matching capability of its SensorType.
        /// </summary>
        public bool IsColdJunctionTemperatureSettingsAvailable {
            get
            {
                if (this.TransmitterViewModel == null)
                {
                    return false;
                }

                return this.TransmitterViewModel.SensorType.IsColdJunctionTemperatureConfigurable;
            }
        }

        public bool IsFixedColdJunctionTemperatureSettingAvailable
        {
            get
            {
                var cjcType = ColdJunctionTemperatureTypeSelect;
                if (cjcType == null)
                {
                    return false;
                }
                if (this.TransmitterViewModel == null)
                {
                    return false;
                }

                // True only when the sensor type allows cold junction configuration and the
                // selected option is Fixed.
                return this.TransmitterViewModel.SensorType.IsColdJunctionTemperatureConfigurable && cjcType.CjcType == ColdJunctionTemperatureType.Fixed;
            }
        }

        #endregion

        public bool IsCallendarVanDusenSettingsAvailable
        {
            get
            {
                if (this.TransmitterViewModel == null)
                {
                    return false;
                }

                return this.TransmitterViewModel.SensorType.IsCallendarVanDusenConfigurable;
            }
        }

        public bool IsPtXResistanceSettingAvailable
        {
            get
            {
                if (this.TransmitterViewModel == null)
                {
                    return false;
                }

                return this.TransmitterViewModel.SensorType.IsPtXResistanceConfigurable;
            }
        }

        #region Wiring Diagram

        /// <summary>
        /// Returns an empty string rather than null before a transmitter is set.
        /// </summary>
        public String WiringPicture
        {
            get
            {
                if (this.TransmitterViewModel == null)
                {
                    return "";
                }
                return this.TransmitterViewModel.WiringPicture;
            }
        }

        public bool HasWiringPicture
        {
            get
            {
                if (this.TransmitterViewModel == null)
                {
                    return false;
                }
                return this.TransmitterViewModel.HasWiringPicture;
            }
        }

        #endregion

        /// <summary>
        /// {0:N0} rounds to a whole number, so when the unit is Kelvin the value reads 273.
        /// </summary>
        public String PtXResistanceTitle
        {
            get
            {
                // Shows 0 °C (273.15 K) in the transmitter's unit, or the app's unit before a
                // transmitter is set, labelled with the same unit.
                return String.Format("Pt X resistance at {0:N0} {1} (10 - 1000 Ω)",
                    TemperatureConverter.ConvertValue(273.15, TemperatureUnit.Kelvin, this.TransmitterViewModel != null ?
                    this.TransmitterViewModel.Transmitter.Unit : this.m_SettingsService.CurrentTemperatureUnit.Unit, false),
                    this.TransmitterViewModel != null ? this.TransmitterViewModel.CurrentTemperatureUnit : this.m_SettingsService.CurrentTemperatureUnit.DisplayName);
            }
        }

        /// <summary>
        /// On a new navigation, TransmitterViewModel comes from the "TransmitterViewModel"
        /// parameter, and the entry whose Type equals the transmitter's SensorType becomes
        /// selected, which fills the option lists; First throws if no entry matches. On returning
        /// to this page, the existing TransmitterViewModel is kept and only re-raised.
        /// </summary>
        protected override void OnNavigatedTo(INavigationParameters parameters)
        {
            if (parameters.GetNavigationMode() == NavigationMode.New)
            {
                this.TransmitterViewModel = parameters.GetValue<TransmitterViewModel>("TransmitterViewModel");
                // Raised as soon as TransmitterViewModel is set, because the title switches from
                // the app's unit to the transmitter's unit.
                this.RaisePropertyChanged("PtXResistanceTitle");
                var sensorType = this.TransmitterViewModel.Transmitter.SensorTypes.First(current => current.Type == this.TransmitterViewModel.Transmitter.SensorType);
                this.SelectedSensorType = sensorType;
            }
            else
            {
                this.RaisePropertyChanged("PtXResistanceTitle");
                this.RaisePropertyChanged("TransmitterViewModel");
            }
            base.OnNavigatedTo(parameters);
        }

        protected override void OnNavigatedFrom(INavigationParameters parameters)
        {
            var currentSensorType = this.TransmitterViewModel.Transmitter.SensorTypes.First(current => current.Type == this.TransmitterViewModel.Transmitter.SensorType);
            base.OnNavigatedFrom(parameters);
        }

        /// <summary>
        /// Opens the sensor type dialog with all entries, the current name and the current wire
        /// count, which is 2 when no entry is selected.
        /// </summary>
        private void SelectSensorType()
        {
            {
                IDialogParameters parameters = new DialogParameters();
                parameters.Add("SensorTypes", TransmitterViewModel.Transmitter.SensorTypes);
                parameters.Add("SelectedSensorName", SelectedSensorTypeName);
                parameters.Add("SensorWires", SelectedWires ?? 2);

                // When both name and wire count match, that entry is used; otherwise the first
                // entry with that name is used. If nothing matches, the selection is kept.
                this.m_PrismDialogService.ShowDialog("SelectSensorTypeView", parameters, r =>
                {
                    if (r.Parameters != null)
                    {
                        var sensorName = r.Parameters.GetValue<String>("SelectedSensorName");
                        var sensorWires = r.Parameters.GetValue<int>("SensorWires");
                        // The dialog returns the wire count it was given. Picking a name that
                        // lacks that count, e.g. a name with only a 2-wire entry while 3 wires are
                        // selected, therefore falls through to that name's first entry.
                        var sensorType = this.TransmitterViewModel.Transmitter.SensorTypes.Where(sensorType => sensorType.Name == sensorName && sensorType.Wires == sensorWires).FirstOrDefault();
                        if (sensorType == null)
                        {
                            sensorType = this.TransmitterViewModel.Transmitter.SensorTypes.Where(sensorType => sensorType.Name == sensorName).FirstOrDefault();
                        }
                        if (sensorType != null)
                        {
                            SelectedSensorType = sensorType;
                        }
                    }
                });
            }
        }
    }
}
