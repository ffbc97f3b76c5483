/*
 * Adds an IsWorkInProgress flag to the navigation base view model that only subclasses can set. A
 * real change raises property change and then calls the overridable OnIsWorkInProgressChanged
 * hook, which does nothing here.
 */
using Prism.Events;
using Prism.Navigation;

namespace MineTra.ViewModels
{
    public class ProgressViewModelBase : BaseNavigationViewModel
    {
        private bool m_IsWorkInProgress;

        public ProgressViewModelBase(INavigationService navigationService, IEventAggregator eventAggregator) : base(navigationService, eventAggregator)
        {
        }

        public virtual bool IsWorkInProgress
        {
            get => m_IsWorkInProgress;
            protected set
            {
                if (SetProperty(ref m_IsWorkInProgress, value))
                {
                    OnIsWorkInProgressChanged();
                }
            }
        }

        protected virtual void OnIsWorkInProgressChanged()
        {
        }
    }
}
