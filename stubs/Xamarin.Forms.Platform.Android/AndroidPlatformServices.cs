// Stand-in for Xamarin.Forms.Platform.Android: Xamarin.Forms' platform services on the phone.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// The main thread's queue, timers, named font sizes, hashes, downloads, storage, links and the
    /// size of views on a screen without pixels.
    /// </summary>
    internal class AndroidPlatformServices : IPlatformServices
    {
        private static readonly HttpClient s_Http = new HttpClient();

        private readonly Context m_Context;
        private readonly Handler m_Handler = new Handler(Looper.MainLooper);

        public AndroidPlatformServices(Context context)
        {
            m_Context = context;
        }

        public bool IsInvokeRequired => !Looper.MainLooper.IsCurrentThread;

        /// <summary>
        /// This stub always gives Light. Xamarin.Forms on Android gives Dark when the phone's night
        /// mode is on.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action)
        {
            m_Handler.Post(action);
        }

        public Ticker CreateTicker()
        {
            return new AndroidTicker();
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input)
        {
            return GetMD5Hash(input);
        }

        public string GetMD5Hash(string input)
        {
            return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(input)));
        }

        /// <summary>
        /// Android's text appearance sizes, in scaled pixels.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro:
                    return 10;
                case NamedSize.Small:
                    return 14;
                case NamedSize.Medium:
                    return 18;
                case NamedSize.Large:
                    return 22;
                case NamedSize.Body:
                case NamedSize.Subtitle:
                    return 16;
                case NamedSize.Caption:
                    return 12;
                case NamedSize.Title:
                    return 24;
                case NamedSize.Header:
                    return 96;
                default:
                    return typeof(Entry).IsAssignableFrom(targetElementType) || typeof(Editor).IsAssignableFrom(targetElementType) ? 18 : 14;
            }
        }

        public Color GetNamedColor(string name)
        {
            // In this stub every name gives Color.Default. Xamarin.Forms on Android maps its named
            // platform colors to Android color resources.
            return Color.Default;
        }

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var response = await s_Http.GetAsync(uri, cancellationToken);
            return response.IsSuccessStatusCode ? await response.Content.ReadAsStreamAsync(cancellationToken) : null;
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            return new AndroidIsolatedStorageFile(m_Context.FilesDir.AbsolutePath);
        }

        public void OpenUriAction(Uri uri)
        {
            var intent = new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(uri.AbsoluteUri));
            intent.AddFlags(ActivityFlags.NewTask);
            m_Context.StartActivity(intent);
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            long ms = (long)interval.TotalMilliseconds;
            Action tick = null;
            tick = () =>
            {
                if (callback())
                {
                    m_Handler.PostDelayed(tick, ms);
                }
            };
            m_Handler.PostDelayed(tick, ms);
        }

        public void QuitApplication()
        {
            (Forms.Context as Activity)?.Finish();
        }

        /// <summary>
        /// The screen has no pixels: text is measured at 0.55 em a character and 1.2 em a line,
        /// wrapped to the width; buttons and inputs get Android's 48 dp touch height; other leaf views
        /// are 48 dp square.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // Xamarin.Forms on Android has the view's native Android view measure itself. Here the
            // size comes only from the font size, the text and the constraints.
            double fontSize = view is IFontElement font ? font.FontSize : 14;
            string text;
            bool chrome = true;
            switch (view)
            {
                case Label label:
                    text = label.FormattedText?.ToString() ?? label.Text ?? string.Empty;
                    chrome = false;
                    break;
                case Button button:
                    text = button.Text ?? string.Empty;
                    break;
                case Entry entry:
                    text = string.IsNullOrEmpty(entry.Text) ? entry.Placeholder ?? string.Empty : entry.Text;
                    break;
                case Picker picker:
                    text = (picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : picker.Title) ?? string.Empty;
                    break;
                default:
                    return new SizeRequest(new Size(48, 48));
            }

            double padding = chrome ? 16 : 0;
            double lineWidth = text.Split('\n').Max(line => line.Length) * fontSize * 0.55 + padding;
            double width = double.IsInfinity(widthConstraint) ? lineWidth : Math.Min(lineWidth, widthConstraint);
            int lines = text.Split('\n').Sum(line => Math.Max(1, (int)Math.Ceiling((line.Length * fontSize * 0.55 + padding) / Math.Max(1, width))));
            double height = lines * fontSize * 1.2;
            if (chrome)
            {
                height = Math.Max(48, height + padding);
            }
            return new SizeRequest(new Size(width, height), new Size(Math.Min(width, fontSize * 2 + padding), height));
        }
    }
}
