// Stand-in for Prism.Forms: a command without parameter.
using System;

namespace Prism.Commands
{
    /// <summary>
    /// Runs an action; can run while the optional condition holds. A parameter passed by a
    /// control is ignored.
    /// </summary>
    public class DelegateCommand : DelegateCommandBase
    {
        private readonly Action m_ExecuteMethod;
        private readonly Func<bool> m_CanExecuteMethod;

        /// <summary>
        /// Creates the command; without a condition it can always run.
        /// </summary>
        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod = null)
        {
            m_ExecuteMethod = executeMethod;
            m_CanExecuteMethod = canExecuteMethod;
        }

        /// <summary>
        /// Runs the action.
        /// </summary>
        public void Execute()
        {
            m_ExecuteMethod();
        }

        /// <summary>
        /// Whether the command can run now.
        /// </summary>
        public bool CanExecute()
        {
            return m_CanExecuteMethod == null || m_CanExecuteMethod();
        }

        /// <summary>
        /// CanExecute, ignoring the parameter.
        /// </summary>
        protected override bool CanExecuteParameter(object parameter)
        {
            return CanExecute();
        }

        /// <summary>
        /// Execute, ignoring the parameter.
        /// </summary>
        protected override void ExecuteParameter(object parameter)
        {
            Execute();
        }
    }
}
