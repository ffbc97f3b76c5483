// Stand-in for Acr.UserDialogs: IProgressDialog, a loading or progress dialog on the screen.
using System;

namespace Acr.UserDialogs
{
    /// <summary>
    /// A loading or progress dialog; disposing it takes it off the screen.
    /// </summary>
    public interface IProgressDialog : IDisposable
    {
    }
}
