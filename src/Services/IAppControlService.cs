/*
 * App-wide control: the current orientation and its change event, a startup notice, and keyboard
 * hiding.
 */
using System;

using Xamarin.Forms;
using MineTra.Data;

namespace MineTra.Services
{
    public interface IAppControlService
    {
        event EventHandler<EventArgs> AppOrientationChanged;

        AppOrientation AppOrientation { get; }

        void StartupPerformed();

        void HideKeyboard();
    }
}
