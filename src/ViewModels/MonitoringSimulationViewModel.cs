/*
 * Dialog that reads a simulation current as text and closes with it under "SimulationCurrent". The
 * text setter parses the value through the validator and checks it against 2.00–20.50.
 * StartSimulation returns the last parsed value only while it is in range, and StopSimulation
 * always returns null. Opening the dialog preloads "12.00".
 */
using System;
using MineTra.Utilities;
using Prism.Commands;
using Prism.Services.Dialogs;

namespace MineTra.ViewModels
{
    public class MonitoringSimulationViewModel : BaseViewModel, IDialogAware
    {
        // MonitoringSimulationView view model

        FormattedDoubleValidator m_currentValidator;

        bool m_IsCurrentValid;
        double m_Current;

        public event Action<IDialogParameters> RequestClose;

        public DelegateCommand StartSimulationCommand { get; private set; }
        public DelegateCommand StopSimulationCommand { get; private set; }

        readonly float minCurrent = 2.00f;
        readonly float maxCurrent = 20.50f;

        public MonitoringSimulationViewModel()
        {
            m_currentValidator = new FormattedDoubleValidator(2);
            StartSimulationCommand = new DelegateCommand(StartSimulation);
            StopSimulationCommand = new DelegateCommand(StopSimulation);
        }

        private void StopSimulation()
        {
            var parameters = new DialogParameters();
            parameters.Add("SimulationCurrent", null);
            RequestClose?.Invoke(parameters);
        }

        private void StartSimulation()
        {
            var parameters = new DialogParameters();
            // The cast to double? is needed so both branches of the conditional have the same
            // type. An out-of-range or unparsable entry therefore closes with null, which the
            // caller gets in the same way as a stop.
            parameters.Add("SimulationCurrent", IsCurrentValid ? (double?)m_Current : null);
            RequestClose?.Invoke(parameters);
        }

        public bool IsCurrentValid { get => m_IsCurrentValid; set => SetProperty(ref m_IsCurrentValid, value); }

        public string Current
        {
            get => m_currentValidator.ToString(m_Current, true);
            set
            {
                // On a failed parse m_Current keeps its previous value but IsCurrentValid turns
                // false, so Start returns null. For example, "25" parses and is stored, but 25 >
                // 20.50 makes it invalid.
                if (m_currentValidator.TryUpdate(value, out double parsedValue))
                {
                    m_Current = parsedValue;
                    if (minCurrent <= parsedValue && parsedValue <= maxCurrent)
                    {
                        IsCurrentValid = true;
                    }
                    else
                    {
                        IsCurrentValid = false;
                    }
                    RaisePropertyChanged();
                }
                else
                {
                    IsCurrentValid = false;
                }
            }
        }

        public bool CanCloseDialog()
        {
            return true;
        }

        public void OnDialogClosed()
        {
        }

        public void OnDialogOpened(IDialogParameters parameters)
        {
            // Routing through the setter parses the default and sets IsCurrentValid, here true
            // because 12.00 lies in range.
            Current = "12.00";
        }
    }

}
