// Part of the phone (stubs/Phone): the phone itself. It plays Android (the activity's lifecycle, the
// dialogs, the intents that leave the app, the permission prompts) and carries out the user's commands.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Prism.Common;
using Prism.Services.Dialogs;
using Xamarin.Forms;
using Application = Xamarin.Forms.Application;
using Forms = Xamarin.Forms.Forms;

namespace Phone
{
    /// <summary>
    /// The phone: its storage, its screen, its switches and the app running on it.
    /// </summary>
    public class Handset
    {
        readonly string m_Data;
        readonly TextWriter m_Out;
        readonly Screen m_Screen = new Screen();
        readonly PhoneMenu m_Menu = new PhoneMenu();
        readonly BleDevices m_BleDevices = new BleDevices();
        readonly PhoneNfc m_Nfc = new PhoneNfc();
        readonly object m_PromptLock = new object();
        MineTra.Droid.MainActivity m_Activity;
        bool m_Finished;
        bool m_HeldLandscape;
        string m_Prompt;
        TaskCompletionSource<bool> m_PromptAnswer;

        /// <summary>Creates the phone over its storage folder; what it prints goes to the writer.</summary>
        public Handset(string data, TextWriter output)
        {
            m_Data = data;
            m_Out = output;
        }

        string PermissionsFile => Path.Combine(m_Data, "permissions.txt");

        /// <summary>Switches the phone on and starts the app.</summary>
        public void Start()
        {
            Directory.CreateDirectory(m_Data);
            PhoneSystem.DataDirectory = m_Data;
            if (File.Exists(PermissionsFile))
            {
                foreach (var permission in File.ReadAllLines(PermissionsFile).Where(l => l.Length > 0))
                {
                    PhoneSystem.GrantedPermissions.Add(permission);
                }
            }
            PhoneSystem.PermissionPrompt = AskPermission;
            PhoneSystem.ExternalActivityStarted += PrintIntent;
            PhoneSystem.ToastShown += text => Say("[toast] " + text);
            PhoneSystem.ActivityFinished += activity => m_Finished = true;
            Looper.UnhandledException += e => Say("[app error] " + e);
            var bluetooth = Plugin.BLE.CrossBluetoothLE.Current.Adapter;
            bluetooth.DeviceConnected += (sender, e) => Say("[phone] Bluetooth: connected to " + e.Device.Name);
            bluetooth.DeviceDisconnected += (sender, e) => Say("[phone] Bluetooth: disconnected from " + e.Device.Name);

            new Android.App.Application();
            m_Activity = new MineTra.Droid.MainActivity { Intent = new Intent(Intent.ActionMain) };
            PhoneSystem.CurrentActivity = m_Activity;
            m_Activity.PerformCreate(null);
            Forms.UiThread.Invoke(() => m_Activity.OnCreateOptionsMenu(m_Menu));
            m_Activity.PerformResume();
            // No hand is that quick: the first action waits until the app has first looked at the NFC switch (0.7 s in).
            SpinWait.SpinUntil(() => MineTra.Droid.Nfc.NfcService.Instance.IsNfcEnabled == PhoneSystem.NfcEnabled, TimeSpan.FromSeconds(5));
            Settle();
            Print();
        }

        /// <summary>Stops the app as Android does when the phone is switched off.</summary>
        public void Stop()
        {
            if (!m_Finished)
            {
                // Android follows onPause with onStop; only the pause is played here.
                m_Activity.PerformPause();
            }
            Settle();
        }

        /// <summary>Carries out one command; false when the phone stops.</summary>
        public bool Execute(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                return true;
            }
            m_Out.WriteLine("> " + line);
            string verb = line.Split(' ')[0].ToLowerInvariant();
            string rest = line.Substring(verb.Length).Trim();
            try
            {
                switch (verb)
                {
                    case "quit":
                        return false;
                    case "screen":
                        break;
                    case "tap":
                        Tap(rest);
                        break;
                    case "type":
                        Type(rest);
                        break;
                    case "pick":
                        Pick(rest);
                        break;
                    case "answer":
                        Answer(rest);
                        break;
                    case "back":
                        Back();
                        break;
                    case "wait":
                        Thread.Sleep(TimeSpan.FromSeconds(double.Parse(rest, System.Globalization.CultureInfo.InvariantCulture)));
                        break;
                    case "open":
                        OpenFile(rest);
                        break;
                    case "rotate":
                        Rotate(rest);
                        break;
                    case "shot":
                        Shot(rest);
                        break;
                    case "nfc":
                        m_Nfc.Execute(rest);
                        break;
                    case "nfc-setting":
                        PhoneSystem.NfcEnabled = rest == "on";
                        break;
                    case "bluetooth":
                        PhoneSystem.BluetoothEnabled = rest == "on";
                        break;
                    case "ble":
                        m_BleDevices.Switch(rest);
                        break;
                    case "drag":
                    case "pinch":
                    case "doubletap":
                        Gesture(verb, rest);
                        break;
                    default:
                        Say("[phone] unknown command: " + verb);
                        return true;
                }
            }
            catch (PhoneException e)
            {
                Say("[phone] " + e.Message);
            }
            catch (Exception e)
            {
                Say("[phone] the command failed: " + e);
            }
            Settle();
            if (!m_Finished && ApplyOrientation())
            {
                Settle();
            }
            if (m_Finished)
            {
                Say("[phone] the app has ended");
                return false;
            }
            Print();
            return true;
        }

        void Say(string text)
        {
            lock (m_Out)
            {
                m_Out.WriteLine(text);
            }
        }

        /// <summary>
        /// Lets the app finish what the last action started: the UI queue and the tasks it awaits,
        /// while the thread pool still has work queued or has just done some (up to a second more).
        /// </summary>
        void Settle()
        {
            for (int i = 0; i < 20; i++)
            {
                long done = ThreadPool.CompletedWorkItemCount;
                Forms.UiThread.WaitIdle(TimeSpan.FromSeconds(10));
                Thread.Sleep(60);
                if (i >= 3 && ThreadPool.PendingWorkItemCount == 0 && ThreadPool.CompletedWorkItemCount == done && Forms.UiThread.WaitIdle(TimeSpan.Zero))
                {
                    break;
                }
            }
        }

        static T OnUi<T>(Func<T> func)
        {
            T result = default(T);
            Forms.UiThread.Invoke(() => result = func());
            return result;
        }

        Page CurrentPage => OnUi(() => Application.Current?.MainPage == null ? null : PageUtilities.GetCurrentPage(Application.Current.MainPage));

        static IReadOnlyList<OpenDialog> FormsDialogs => DialogService.OpenDialogs;

        /// <summary>Prints the screen: the page, then the layers over it, the top last.</summary>
        void Print()
        {
            var lines = new List<string>();
            OnUi(() =>
            {
                var page = Application.Current?.MainPage == null ? null : PageUtilities.GetCurrentPage(Application.Current.MainPage);
                if (page == null)
                {
                    lines.Add("==== (no page) ====");
                    return 0;
                }
                Xamarin.Forms.Platform.Android.Platform.ShowPage(page);
                lines.Add("==== " + (page.Title ?? page.GetType().Name) + " ====");
                if (m_Menu.Items.Count > 0 && ShowsToolbar(page))
                {
                    lines.Add("[toolbar: " + string.Join(" ", m_Menu.Items.Select(i => "(" + i.TitleFormatted + ")")) + "]");
                }
                lines.AddRange(m_Screen.Walk(page));
                foreach (var dialog in FormsDialogs)
                {
                    lines.Add("---- dialog ----");
                    lines.AddRange(m_Screen.Walk(dialog.View));
                }
                return 0;
            });
            foreach (var alert in PhoneSystem.OpenDialogs)
            {
                lines.Add("---- " + (alert.Title ?? "alert") + " ----");
                if (!string.IsNullOrEmpty(alert.Message))
                {
                    lines.Add(alert.Message);
                }
                if (alert.View is EditText edit)
                {
                    lines.Add("[entry: " + edit.Text + "]" + (string.IsNullOrEmpty(edit.Text) && !string.IsNullOrEmpty(edit.Hint) ? " placeholder: " + edit.Hint : ""));
                }
                lines.Add(string.Join(" ", alert.Buttons.Select(b => "(" + b.Text + ")")));
            }
            lock (m_PromptLock)
            {
                if (m_Prompt != null)
                {
                    lines.Add("---- permission ----");
                    lines.Add("Allow the app to use " + m_Prompt + "?");
                    lines.Add("(Allow) (Deny)");
                }
            }
            Say(string.Join(Environment.NewLine, lines));
        }

        /// <summary>Whether the page shows the toolbar: its navigation bar is shown.</summary>
        static bool ShowsToolbar(Page page) => page?.Parent is NavigationPage && NavigationPage.GetHasNavigationBar(page);

        /// <summary>The element tree the user acts on: the top dialog layer, else the page.</summary>
        Element TopLayer()
        {
            var dialogs = FormsDialogs;
            return dialogs.Count > 0 ? (Element)dialogs[dialogs.Count - 1].View : CurrentPage;
        }

        void Walk()
        {
            var top = TopLayer();
            OnUi(() => m_Screen.Walk(top));
        }

        void Tap(string text)
        {
            if (PhoneSystem.OpenDialogs.Count > 0 || m_Prompt != null)
            {
                Answer(text);
                return;
            }
            var menuItem = m_Menu.Items.FirstOrDefault(i => i.TitleFormatted.Equals(text, StringComparison.OrdinalIgnoreCase));
            if (menuItem != null && FormsDialogs.Count == 0 && ShowsToolbar(CurrentPage))
            {
                Forms.UiThread.Invoke(() => m_Activity.OnOptionsItemSelected(menuItem));
                return;
            }
            Walk();
            var item = m_Screen.Find(text) ?? throw new PhoneException("nothing on the screen shows \"" + text + "\"");
            if (item.Tap == null)
            {
                throw new PhoneException("\"" + item.Text.Trim() + "\" does not react to a tap");
            }
            Forms.UiThread.Invoke(item.Tap);
        }

        static (string, string) Split(string text, char separator)
        {
            int index = text.IndexOf(separator);
            if (index < 0)
            {
                throw new PhoneException("expected: NAME " + separator + " VALUE");
            }
            return (text.Substring(0, index).Trim(), text.Substring(index + 1).Trim());
        }

        void Type(string text)
        {
            var (field, value) = Split(text, '=');
            Walk();
            var item = m_Screen.FindInput<InputView>(field) ?? throw new PhoneException("no entry is named \"" + field + "\"");
            var input = (InputView)item.Element;
            Forms.UiThread.Invoke(() =>
            {
                SetFocused(input, true);
                input.Text = value;
                (input as IEntryController)?.SendCompleted();
                SetFocused(input, false);
            });
        }

        static void SetFocused(VisualElement element, bool focused)
        {
            var key = (BindablePropertyKey)typeof(VisualElement).GetField("IsFocusedPropertyKey", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(null);
            element.SetValue(key, focused);
        }

        void Pick(string text)
        {
            var (name, value) = Split(text, '=');
            Walk();
            var item = m_Screen.FindInput<Xamarin.Forms.Picker>(name) ?? throw new PhoneException("no picker is named \"" + name + "\"");
            var picker = (Xamarin.Forms.Picker)item.Element;
            Forms.UiThread.Invoke(() =>
            {
                int index = picker.Items.IndexOf(picker.Items.FirstOrDefault(i => i.Equals(value, StringComparison.OrdinalIgnoreCase)) ?? picker.Items.FirstOrDefault(i => i.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0));
                if (index < 0)
                {
                    throw new PhoneException("\"" + name + "\" has no item \"" + value + "\" (" + string.Join(", ", picker.Items) + ")");
                }
                picker.SelectedIndex = index;
            });
        }

        void Answer(string text)
        {
            string button = text, input = null;
            int colon = text.IndexOf(':');
            if (colon >= 0)
            {
                button = text.Substring(0, colon).Trim();
                input = text.Substring(colon + 1).Trim();
            }
            lock (m_PromptLock)
            {
                if (m_Prompt != null)
                {
                    if (!button.Equals("Allow", StringComparison.OrdinalIgnoreCase) && !button.Equals("Deny", StringComparison.OrdinalIgnoreCase))
                    {
                        throw new PhoneException("the permission prompt has no button \"" + button + "\" (Allow, Deny)");
                    }
                    m_PromptAnswer.TrySetResult(button.Equals("Allow", StringComparison.OrdinalIgnoreCase));
                    return;
                }
            }
            var alert = PhoneSystem.OpenDialogs.LastOrDefault() ?? throw new PhoneException("no dialog is open");
            var choice = alert.Buttons.FirstOrDefault(b => b.Text.Equals(button, StringComparison.OrdinalIgnoreCase));
            if (choice.Text == null)
            {
                throw new PhoneException("the dialog has no button \"" + button + "\"");
            }
            if (input != null && alert.View is EditText edit)
            {
                Forms.UiThread.Invoke(() => edit.Text = input);
            }
            alert.PerformClick(choice.Which);
        }

        void Back()
        {
            var alert = PhoneSystem.OpenDialogs.LastOrDefault();
            if (alert != null)
            {
                Forms.UiThread.Invoke(() => alert.OnBackPressed());
                return;
            }
            var dialogs = FormsDialogs;
            if (dialogs.Count > 0)
            {
                Forms.UiThread.Invoke(() => dialogs[dialogs.Count - 1].Close());
                return;
            }
            Forms.UiThread.Invoke(() => m_Activity.OnBackPressed());
        }

        void OpenFile(string path)
        {
            var intent = new Intent(Intent.ActionView, Android.Net.Uri.FromFile(new Java.IO.File(Path.GetFullPath(path))));
            m_Activity.PerformPause();
            m_Activity.PerformNewIntent(intent);
            m_Activity.PerformResume();
        }

        /// <summary>The person turns the phone; the screen turns with it unless the app holds an orientation.</summary>
        void Rotate(string orientation)
        {
            m_HeldLandscape = orientation == "landscape";
            ApplyOrientation();
        }

        /// <summary>Turns the screen to the orientation the activity requests, else to the one the phone is held in; true when it turned.</summary>
        bool ApplyOrientation()
        {
            var requested = m_Activity.RequestedOrientation;
            bool landscape = requested == Android.Content.PM.ScreenOrientation.Unspecified ? m_HeldLandscape : requested == Android.Content.PM.ScreenOrientation.Landscape;
            var metrics = PhoneSystem.DisplayMetrics;
            if (landscape == metrics.WidthPixels > metrics.HeightPixels)
            {
                return false;
            }
            int small = Math.Min(metrics.WidthPixels, metrics.HeightPixels), large = Math.Max(metrics.WidthPixels, metrics.HeightPixels);
            if (landscape)
            {
                PhoneSystem.SetDisplaySize(large, small);
            }
            else
            {
                PhoneSystem.SetDisplaySize(small, large);
            }
            return true;
        }

        void Shot(string path)
        {
            var canvases = new List<SkiaSharp.Views.Forms.SKCanvasView>();
            var top = TopLayer();
            OnUi(() =>
            {
                Collect(top, canvases);
                return 0;
            });
            if (canvases.Count == 0)
            {
                throw new PhoneException("no canvas view is on the screen");
            }
            for (int i = 0; i < canvases.Count; i++)
            {
                string file = canvases.Count == 1 ? path : Path.Combine(Path.GetDirectoryName(Path.GetFullPath(path)), Path.GetFileNameWithoutExtension(path) + "-" + (i + 1) + Path.GetExtension(path));
                var canvas = canvases[i];
                Forms.UiThread.Invoke(() => canvas.SaveSnapshot(file));
                Say("[phone] saved " + file);
            }
        }

        /// <summary>A drag, pinch or double tap on the plot shown: touch events to its renderer's view.</summary>
        void Gesture(string verb, string args)
        {
            var canvases = new List<SkiaSharp.Views.Forms.SKCanvasView>();
            var top = TopLayer();
            OnUi(() =>
            {
                Collect(top, canvases);
                return 0;
            });
            var plot = canvases.OfType<MineTra.Controls.PlotView>().FirstOrDefault() ?? throw new PhoneException("no plot is on the screen");
            var view = Xamarin.Forms.Platform.Android.Platform.GetRenderer(plot)?.View ?? throw new PhoneException("the plot has no renderer");
            float width = (float)(plot.Width * Device.Info.ScalingFactor), height = (float)(plot.Height * Device.Info.ScalingFactor);
            Forms.UiThread.Invoke(() =>
            {
                if (verb == "drag")
                {
                    PlotGestures.Drag(view, width, height, args);
                }
                else if (verb == "pinch")
                {
                    PlotGestures.Pinch(view, width, height, args);
                }
                else
                {
                    PlotGestures.DoubleTap(view, width, height);
                }
            });
        }

        static void Collect(Element element, List<SkiaSharp.Views.Forms.SKCanvasView> canvases)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return;
            }
            if (element is SkiaSharp.Views.Forms.SKCanvasView canvas)
            {
                canvases.Add(canvas);
            }
            foreach (var child in Screen.Children(element))
            {
                Collect(child, canvases);
            }
        }

        /// <summary>Android's permission prompt: the person answers Allow or Deny; the answer is kept.</summary>
        bool AskPermission(string permission)
        {
            if (PhoneSystem.GrantedPermissions.Contains(permission))
            {
                return true;
            }
            var answer = new TaskCompletionSource<bool>();
            lock (m_PromptLock)
            {
                m_Prompt = permission.Substring(permission.LastIndexOf('.') + 1);
                m_PromptAnswer = answer;
            }
            Say("[phone] permission prompt for " + permission);
            bool granted = answer.Task.Result;
            lock (m_PromptLock)
            {
                m_Prompt = null;
            }
            if (granted)
            {
                File.AppendAllLines(PermissionsFile, new[] { permission });
            }
            return granted;
        }

        /// <summary>What the phone opens for an intent that leaves the app: browser, mail, share, dialer, settings.</summary>
        void PrintIntent(Intent intent)
        {
            if (intent.Action == Intent.ActionChooser && intent.GetParcelableExtra(Intent.ExtraIntent) is Intent inner)
            {
                Say("[phone] chooser: " + intent.GetStringExtra(Intent.ExtraTitle));
                intent = inner;
            }
            var parts = new List<string> { "[phone] opens " + intent.Action };
            if (intent.Data != null)
            {
                parts.Add(intent.Data.ToString());
            }
            if (intent.Type != null)
            {
                parts.Add("type=" + intent.Type);
            }
            if (intent.Extras != null)
            {
                foreach (var key in intent.Extras.KeySet())
                {
                    var value = intent.Extras.Get(key);
                    string shown = value is string[] list ? string.Join(", ", list) : value is Android.Net.Uri uri ? uri.Path : value?.ToString();
                    parts.Add(key.Substring(key.LastIndexOf('.') + 1).ToLowerInvariant() + "=" + shown);
                }
            }
            Say(string.Join(" ", parts));
        }
    }
}
