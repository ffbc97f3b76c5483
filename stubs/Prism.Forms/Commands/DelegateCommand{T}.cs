// Stand-in for Prism.Forms: a command with a parameter.
using System;

namespace Prism.Commands
{
    /// <summary>
    /// Runs an action with the parameter; can run while the optional condition holds for it.
    /// </summary>
    public class DelegateCommand<T> : DelegateCommandBase
    {
        private readonly Action<T> m_ExecuteMethod;
        private readonly Func<T, bool> m_CanExecuteMethod;

        /// <summary>
        /// Creates the command; without a condition it can always run.
        /// </summary>
        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod = null)
        {
            m_ExecuteMethod = executeMethod;
            m_CanExecuteMethod = canExecuteMethod;
        }

        /// <summary>
        /// Runs the action with the parameter.
        /// </summary>
        public void Execute(T parameter)
        {
            m_ExecuteMethod(parameter);
        }

        /// <summary>
        /// Whether the command can run with the parameter.
        /// </summary>
        public bool CanExecute(T parameter)
        {
            return m_CanExecuteMethod == null || m_CanExecuteMethod(parameter);
        }

        /// <summary>
        /// CanExecute with the control's parameter cast to T (null gives default(T)).
        /// </summary>
        protected override bool CanExecuteParameter(object parameter)
        {
            return CanExecute(parameter == null ? default(T) : (T)parameter);
        }

        /// <summary>
        /// Execute with the control's parameter cast to T (null gives default(T)).
        /// </summary>
        protected override void ExecuteParameter(object parameter)
        {
            Execute(parameter == null ? default(T) : (T)parameter);
        }
    }
}
