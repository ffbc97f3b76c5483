/*
 * Base class for navigable view models. While its page is active, it answers
 * ShowSettingRequestEvent by navigating to the settings page. It subscribes when navigated to and
 * unsubscribes when navigated from, then calls the overridable hooks. A static timestamp, shared
 * by every instance, drops repeated settings requests that arrive close together.
 */
using MineTra.Data;
using MineTra.Services;
using MineTra.Utilities;
using Newtonsoft.Json;
using Prism;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using System;
using System.Threading.Tasks;

namespace MineTra.ViewModels
{
    public class BaseNavigationViewModel : BindableBase, INavigatedAware
    {
        protected INavigationService _NavigationService;
        
        protected IEventAggregator m_EventAggregator;
        private SubscriptionToken _SettingsSubscriptionToken;
        readonly string SettingsViewUri = "SettingsView";

        /// <summary>
        /// Unix seconds of the last accepted settings navigation. Being static, it is shared across
        /// all pages, and the lock guards it against concurrent requests.
        /// </summary>
        private static long lastSettingsTimestamp = 0;
        private static object lastSettingsTimestampLock = new Object();

        protected virtual void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        protected virtual void OnNavigatedTo(INavigationParameters parameters)
        {
        }

        /// <summary>
        /// Title is left out of JSON serialization of the view model.
        /// </summary>
        [JsonIgnore]
        public string Title { get; set; }

        public BaseNavigationViewModel(INavigationService navigationService, IEventAggregator eventAggregator)
        {
            _NavigationService = navigationService;
            m_EventAggregator = eventAggregator;
        }
        protected virtual Task RunOnUIThreadAsync(Action action)
        {
            return ThreadHelper.RunOnUIThreadAsync(action);
        }

        protected async Task<INavigationResult> GoBackAsync()
        {
            return await _NavigationService.GoBackAsync();
        }

        protected async Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters = null)
        {
            // Navigation here is always non-modal and unanimated.
            return await _NavigationService.NavigateAsync(name, parameters, useModalNavigation: false, animated: false);
        }

        /// <summary>
        /// This is async void, so callers cannot await it. The timestamp is set inside the lock
        /// before awaiting, because a lock cannot span an await.
        /// </summary>
        protected virtual async void NavigateToSettings()
        {
            lock (lastSettingsTimestampLock)
            {
                var ts = DateTimeOffset.Now.ToUnixTimeSeconds();
                var deltaSec = ts - lastSettingsTimestamp;
                // Whole-second check: if a request was accepted at 100, a request at 102 is
                // dropped and one at 103 proceeds.
                if (deltaSec <= 2)
                {
                    return;
                }
                lastSettingsTimestamp = ts;
            }

            await _NavigationService.NavigateAsync(SettingsViewUri);
        }

        /// <summary>
        /// Explicit interface implementation keeps subscription handling out of subclasses' reach.
        /// Subclasses override the protected hooks instead, and the event is unsubscribed before
        /// the hook runs.
        /// </summary>
        void INavigatedAware.OnNavigatedFrom(INavigationParameters parameters)
        {
            m_EventAggregator.GetEvent<ShowSettingRequestEvent>().Unsubscribe(_SettingsSubscriptionToken);
            OnNavigatedFrom(parameters); 
        }
        void INavigatedAware.OnNavigatedTo(INavigationParameters parameters)
        {
            // The handler is marshalled to the UI thread, and the token is kept so the matching
            // OnNavigatedFrom can remove exactly this subscription.
            _SettingsSubscriptionToken = m_EventAggregator.GetEvent<ShowSettingRequestEvent>().Subscribe(NavigateToSettings, ThreadOption.UIThread);
            OnNavigatedTo(parameters);
        }
    }
}
