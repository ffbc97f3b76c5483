/*
 * Bindable toggle row with a label, an on/off state and three user messages. Subclasses fill the
 * messages in their constructors, and callers attach OnChanged to react to state changes.
 */
using Prism.Commands;
using Prism.Mvvm;

namespace MineTra.ViewModels
{
    public class PermissionItemViewModel : BindableBase
    {
        string _text;
        bool _state;

        public string TimeoutMessage { get; protected set; }

        public string DeniedMessage { get; protected set; }

        public string DisabledMessage { get; protected set; }

        public DelegateCommand<object> OnChanged { get; set; }

       
        /// <summary>
        /// OnChanged is still null when State is first set here, so the initial value never runs
        /// the command.
        /// </summary>
        public PermissionItemViewModel(string text, bool state)
        {
            Text = text;
            State = state;

            TimeoutMessage = "";
            DeniedMessage = "";
            DisabledMessage = "";
        }

        public string Text
        {
            get { return _text; }
            set { SetProperty(ref _text, value); }
        }

        public bool State
        {
            get { return _state; }
            set
            {
                // OnChanged runs only when the value actually changes, and it receives the new
                // bool boxed as object.
                if (SetProperty(ref _state, value))
                    OnChanged?.Execute(value);
            }
        }


       
    }
}
