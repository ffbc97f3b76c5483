/*
 * Opens web pages, the phone dialer and the mail composer, and reports mail failures through the
 * app's alert service. For a product page it opens the matching sub-category's link directly. When
 * the product ID matches no sub-category, it lets the user pick one in a Prism dialog and opens
 * the chosen link.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MineTra.Transmitters;
using MineTra.Utilities;
using MineTra.ViewModels;
using Prism.Services.Dialogs;
using Xamarin.Essentials;

namespace MineTra.Services
{
    internal class BrowserService : IBrowserService
    {
        /// <summary>
        /// The unqualified IDialogService resolves to the app's own alert service in
        /// MineTra.Services, not to Prism's. Prism's dialog service is held separately for the
        /// picker.
        /// </summary>
        IDialogService m_DialogService;
        Prism.Services.Dialogs.IDialogService m_PrismDialogService;

        public async Task OpenProductPageAsync(DeviceMetadata metadata, string productId)
        {
            var subCategory = metadata.GetSubCategoryByProductId(productId);
            if (subCategory != null)
            {
                await Browser.OpenAsync(subCategory.Link);
            }
            else
            {
                var transmitters = metadata.SubCategories.Select((x) => new PickTransmitterItem(x.Name, x.Image)).ToArray();
                DialogParameters param = new DialogParameters();
                param.Add("Transmitters", transmitters);


                // Every sub-category is offered by name and image; the callback runs when the
                // dialog closes with a result.
                m_PrismDialogService.ShowDialog(name: "PickTransmitterView", parameters: param,
                callback: (result) =>
                {
                    if (result.Parameters != null)
                    {
                        string selected = result.Parameters.GetValue<string>("Selected");
                        // Null when the dialog returns no matching name, in which case no
                        // browser is opened.
                        var link = metadata.SubCategories.FirstOrDefault((x) => x.Name == selected)?.Link;
                        if (link == null)
                        {
                            return;
                        }

                        // Opens the link on the UI thread after a one-second wait; the callback
                        // does not await this task.
                        ThreadHelper.RunOnUIThreadAsync(async () =>
                        {
                            await Task.Delay(1000);
                            await Browser.OpenAsync(link);
                        });
                    }

                });
            }
        }

        public BrowserService( IDialogService dialogService, Prism.Services.Dialogs.IDialogService prismDialogService)
        {
            m_DialogService = dialogService;
            m_PrismDialogService = prismDialogService;
        }
        public void CallPhone(string phoneNumber)
        {
            try
            {
                // Every exception is swallowed, so a missing dialer or a bad number simply does
                // nothing.
                PhoneDialer.Open(phoneNumber);
            }
            catch (Exception)
            {
                // Other error has occurred.
            }
        }

        /// <summary>
        /// Declared async void, so callers cannot await the browser opening.
        /// </summary>
        public async void OpenUriAsync(string uri)
        {
            await Browser.OpenAsync(uri);
        }
        public Task SendEmail(string subject, string body, string recipient)
        {
            // Wraps the single recipient in a list for the overload below.
            var recipients = new List<string>() { recipient };
            return SendEmail(subject, body, recipients);
        }

        public async Task SendEmail(string subject, string body, List<string> recipients)
        {
            try
            {
                var message = new EmailMessage
                {
                    Subject = subject,
                    Body = body,
                    To = recipients,
                };
                await Email.ComposeAsync(message);
            }
            catch (FeatureNotSupportedException)
            {
                // Unsupported mail gets a fixed message, and any other error shows its own
                // message. Both alerts use the app dialog service, whose string AlertAsync
                // swallows its own errors.
                await m_DialogService.AlertAsync("Mail not supported", "Error");
                // Email is not supported on this device
            }
            catch (Exception e)
            {
                // Some other exception occurred
                await m_DialogService.AlertAsync("Mail error " + e.Message, "Error");
            }
        }


    }
}
