// Stand-in for Prism.Forms: dialog parameters.
using Prism.Common;

namespace Prism.Services.Dialogs
{
    /// <summary>
    /// Dialog parameters; callers fill one with Add or a collection initializer.
    /// </summary>
    public class DialogParameters : ParametersBase, IDialogParameters
    {
    }
}
