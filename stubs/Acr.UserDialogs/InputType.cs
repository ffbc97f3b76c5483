// Stand-in for Acr.UserDialogs: InputType, the kind of text a prompt asks for.
namespace Acr.UserDialogs
{
    /// <summary>
    /// The kind of text a prompt's field takes.
    /// </summary>
    public enum InputType
    {
        /// <summary>
        /// Plain text, the text field's own kind.
        /// </summary>
        Default,

        /// <summary>
        /// A password, shown hidden.
        /// </summary>
        Password
    }
}
