/*
 * Holds a settable polling address number and gives its decimal digits as the object's text.
 */
namespace MineTra.ViewModels
{
    public class HartPollingAddressViewModel
    {
        public ushort Value { get; set; }

        public HartPollingAddressViewModel(ushort value)
        {
            this.Value = value;
        }

        /// <summary>
        /// For example, a Value of 15 gives "15".
        /// </summary>
        public override string ToString()
        {
            return this.Value.ToString();
        }
    }
}
