// Stand-in for Prism.Forms: what both delegate commands share.
using System;
using System.Windows.Input;

namespace Prism.Commands
{
    /// <summary>
    /// An ICommand over delegates, whose CanExecuteChanged the owner raises.
    /// </summary>
    public abstract class DelegateCommandBase : ICommand
    {
        /// <summary>
        /// Raised by RaiseCanExecuteChanged: bound controls ask CanExecute again.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Tells bound controls that CanExecute may have changed.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        bool ICommand.CanExecute(object parameter)
        {
            return CanExecuteParameter(parameter);
        }

        void ICommand.Execute(object parameter)
        {
            ExecuteParameter(parameter);
        }

        /// <summary>
        /// CanExecute with the parameter a control passes.
        /// </summary>
        protected abstract bool CanExecuteParameter(object parameter);

        /// <summary>
        /// Execute with the parameter a control passes.
        /// </summary>
        protected abstract void ExecuteParameter(object parameter);
    }
}
