/*
 * Base for bindable view models that do not navigate, letting subclasses run work on the UI thread
 * through ThreadHelper.
 */
using MineTra.Utilities;
using Prism.Mvvm;
using System;
using System.Threading.Tasks;

namespace MineTra.ViewModels
{
    public class BaseViewModel:BindableBase
    {
        protected virtual Task RunOnUIThreadAsync(Action action)
        {
            return ThreadHelper.RunOnUIThreadAsync(action);
        }
    }
}
