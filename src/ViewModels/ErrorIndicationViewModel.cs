using MineTra.Transmitters;

namespace MineTra.ViewModels
{
    /// <summary>
    /// One choice of how the output signals a sensor fault, with the names shown for it.
    /// </summary>
    public class ErrorIndicationViewModel
    {
        public ErrorIndicationViewModel(ErrorIndication errorIndication)
        {
            ErrorIndication = errorIndication;
        }

        public ErrorIndication ErrorIndication { get; private set; }

        /// <summary>
        /// The name in the configuration summary, e.g. "Up".
        /// </summary>
        public string DisplayNameShort
        {
            get
            {
                if (ErrorIndication == ErrorIndication.UpScale)
                {
                    return "Up";
                }

                return ErrorIndication == ErrorIndication.DownScale ? "Down" : ErrorIndication.ToString();
            }
        }

        /// <summary>
        /// The name in the choice list, e.g. "Up scale".
        /// </summary>
        public override string ToString()
        {
            if (ErrorIndication == ErrorIndication.UpScale)
            {
                return "Up scale";
            }

            return ErrorIndication == ErrorIndication.DownScale ? "Down scale" : ErrorIndication.ToString();
        }
    }
}
