using System;
using System.Windows.Input;
using MineTra.Services;
using Prism.Commands;
using Prism.Services.Dialogs;

namespace MineTra.ViewModels.Dialogs
{
    /// <summary>
    /// Hex view model
    /// </summary>
    public class HexInputViewModel : BaseViewModel, IDialogAware
    {
        /// <summary>
        /// Request close 
        /// </summary>
        public event Action<IDialogParameters> RequestClose;

        /// <summary>
        /// Command called when done
        /// </summary>
        public ICommand DoneCommand { get; private set; }

        /// <summary>
        /// Command button clicked
        /// </summary>
        public ICommand ButtonCommand { get; private set; }

        /// <summary>
        /// Command delete clicked
        /// </summary>
        public ICommand DeleteCommand { get; private set; }

        /// <summary>
        /// Max value length
        /// </summary>
        public int MaxValueLength = 4;

        /// <summary>
        /// String length Info
        /// </summary>
        public string LengthInfo => string.Format("({0} / {1})", Value.Length, MaxValueLength);

        /// <summary>
        /// Value 
        /// </summary>
        public string Value 
        { 
            // This is never null after construction unless OnDialogOpened receives a null "value".
            get => _value;
            // An empty name is raised only on a real change, which updates LengthInfo and
            // ValueString.
            set
            {
                // Set property
                if (SetProperty(ref _value, value))
                    RaisePropertyChanged("");
            }
        }
        /// <summary>
        /// It starts empty so LengthInfo and ValueString can read Length and Replace before the
        /// dialog opens.
        /// </summary>
        string _value = "";

        /// <summary>
        /// Dialog title
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// True when has space
        /// </summary>
        public bool HasSpace { get; set; }

        /// <summary>
        /// True when has minus
        /// </summary>
        public bool HasMinus { get; set; }

        /// <summary>
        /// Value as string - Shorthand
        /// </summary>
        public string ValueString => Value.Replace(" ", "␣");

        /// <summary>
        /// Hex view model
        /// </summary>
        public HexInputViewModel(IAppControlService appControlService)
        {

            // Hide keyboard
            appControlService.HideKeyboard();

            // Commands
            DoneCommand = new DelegateCommand(() => DoneClick());
            // The key's text comes from the command parameter and must be a string, or the cast
            // throws.
            ButtonCommand = new DelegateCommand<object>((x) => ButtonClick(x));

            // Delete removes one character from the end.
            DeleteCommand = new DelegateCommand(() => DeleteClick());
        }

        /// <summary>
        /// Command button click
        /// </summary>
        void ButtonClick(object input)
        {
            // Convert
            var text = (string)input;

            // When less the max value lenght
            if (Value.Length < MaxValueLength)
            {
                // Concat
                Value += text;
            }
        }

        /// <summary>
        /// Delete clicked
        /// </summary>
        void DeleteClick()
        {
            // The length check keeps Substring from getting a negative length.
            if (Value.Length > 0)
            {
                // Remove end character
                Value = Value.Substring(0, Value.Length - 1);
            }
        }

        /// <summary>
        /// Command done clicked
        /// </summary>
        void DoneClick()
        {
            // Parameters
            var parameters = new DialogParameters
            {
                { "value", Value }
            };

            // Close dialog
            RequestClose?.Invoke(parameters);
        }

        /// <summary>
        /// Requets to close original dialog
        /// </summary>
        /// <returns></returns>
        public bool CanCloseDialog() => true;

        /// <summary>
        /// Called when closed original dialog
        /// </summary>
        public void OnDialogClosed()
        {
        }

        /// <summary>
        /// Called when oopened original dialog
        /// </summary>
        /// <param name="parameters"></param>
        public void OnDialogOpened(IDialogParameters parameters)
        {
            // Store value
            Value = (string)parameters["value"];

            // Title
            Title = (string)parameters["title"];

            // Max length
            if (parameters["maxlength"] is int maxLength)
                MaxValueLength = maxLength;

            // Has space
            HasSpace = (bool)parameters["hasspace"];

            // Has minus
            HasMinus = (bool)parameters["hasminus"];

            // Title, HasSpace and HasMinus are plain properties, so only this empty-name raise
            // updates their bindings.
            RaisePropertyChanged("");
        }

        /// <summary>
        /// Generate dialog parameter
        /// </summary>
        public static IDialogParameters GenerateParameter(string title, string value, int maxLength, 
                                                                bool hasSpace = true, bool hasMinus = true)
        {
            // Parameters
            var parameters = new DialogParameters
            {
                { "title", title },
                { "value", value },
                { "maxlength", maxLength },
                { "hasspace", hasSpace },
                { "hasminus", hasMinus },
            };
            // The keys must match those read in OnDialogOpened; "hasspace" and "hasminus" are cast
            // to bool there without a check.
            return parameters;
        }
    }
}
