/*
 * Lets the user choose a sensor type by name from entries grouped for display. OnDialogOpened
 * receives the full array of sensor type entries, the current name and a wire count, and setting
 * SensorTypes rebuilds GroupedSensorTypes. When the command runs, it returns the selected name and
 * the wire count received at opening through RequestClose, so the caller has to resolve that wire
 * count against the new name itself.
 */
using MineTra.Transmitters;
using Prism.Commands;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace MineTra.ViewModels
{
    /// <summary>
    /// One display group: Name is the heading, and the list items are the sensor type names in that
    /// group.
    /// </summary>
    public class GroupedList : List<object>
    {
        public string Name { get; set; }
    }

    public class SelectSensorTypeViewModel : BaseViewModel, IDialogAware
    {
        private SensorType[] m_SensorTypes;
        private string m_SelectedSensorTypeName;

        public SelectSensorTypeViewModel()
        {
            // The command reports that it cannot run while Initializing is set, which is the span
            // of OnDialogOpened.
            SelectSensorTypeCommand = new DelegateCommand(() => SelectSensorType(), () => !Initializing);
        }

        private bool Initializing;

        #region Commands

        public ICommand SelectSensorTypeCommand { get; private set; }

        #endregion

        /// <summary>
        /// Starts at 2 and is overwritten from the "SensorWires" parameter on opening; nothing in
        /// this dialog changes it afterwards.
        /// </summary>
        private int SensorWires = 2;

        private void SelectSensorType()
        {
            IDialogParameters parameters = new DialogParameters();
            parameters.Add("SelectedSensorName", SelectedSensorTypeName);
            parameters.Add("SensorWires", SensorWires);
            RequestClose(parameters);
        }

        #region Public properties

        public SensorType[] SensorTypes
        {
            get => m_SensorTypes;
            set
            {
                m_SensorTypes = value;
                // Grouping runs on every assignment, so the array must not be null, because
                // GroupBy throws on a null source.
                GroupedSensorTypes = GroupSensorTypes();
                RaisePropertyChanged("GroupedSensorTypes");
            }
        }

        public ObservableCollection<GroupedList> GroupedSensorTypes { get; private set; }

        public string SelectedSensorTypeName
        {
            get
            {
                return m_SelectedSensorTypeName;
            }
            set
            {
                SetProperty(ref m_SelectedSensorTypeName, value);
            }
        }

        #endregion

        #region IDialogAware
        public event Action<IDialogParameters> RequestClose;

        public bool CanCloseDialog()
        {
            return true;
        }

        public void OnDialogClosed()
        {

        }

        public void OnDialogOpened(IDialogParameters parameters)
        {
            Initializing = true;
            SensorTypes = parameters.GetValue<SensorType[]>("SensorTypes");
            SelectedSensorTypeName = parameters.GetValue<string>("SelectedSensorName");
            SensorWires = parameters.GetValue<int>("SensorWires");
            Initializing = false;
        }

        #endregion

        #region Private methods

        private ObservableCollection<GroupedList> GroupSensorTypes()
        {
            ObservableCollection<GroupedList> list = new ObservableCollection<GroupedList>();
            GroupedList other = null;
            // Groups are sorted by key, and names are made distinct within each group, so a name
            // listed once per wire variant (say 2-, 3- and 4-wire entries) shows up once.
            var groups = SensorTypes.GroupBy(item => item.Group).OrderBy(g => g.Key).Select(g => new { GroupName = g.Key, Items = g.Select(item => item.Name).Distinct() });
            foreach (var group in groups)
            {
                GroupedList groupedList = new GroupedList();
                groupedList.Name = group.GroupName;
                foreach (string item in group.Items)
                {
                    groupedList.Add(item);
                }
                // The "Other" group is held back and appended after the loop, so it always comes
                // last: keys "TC", "Other", "RTD" sort to Other, RTD, TC and come out as RTD, TC,
                // Other.
                if (groupedList.Name == "Other")
                {
                    other = groupedList;
                }
                else
                {
                    list.Add(groupedList);
                }
            }
            if (other != null)
            {
                list.Add(other);
            }

            return list;
        }

        #endregion
    }
}
