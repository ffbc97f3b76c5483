// Stand-in for Mono.Android: Android.Content.Intent, a request to open something, with its extras.
using System;
using Android.OS;

namespace Android.Content
{
    /// <summary>
    /// What to do (action), on what (data, type) and with what (extras).
    /// </summary>
    public class Intent : IParcelable
    {
        /// <summary>Show the data (a web page in the browser).</summary>
        public const string ActionView = "android.intent.action.VIEW";

        /// <summary>Send the extras to someone (share, mail with attachments).</summary>
        public const string ActionSend = "android.intent.action.SEND";

        /// <summary>Send a message to the address in the data (mailto:).</summary>
        public const string ActionSendto = "android.intent.action.SENDTO";

        /// <summary>Open the dialler with the number in the data (tel:).</summary>
        public const string ActionDial = "android.intent.action.DIAL";

        /// <summary>Start as the main entry point.</summary>
        public const string ActionMain = "android.intent.action.MAIN";

        /// <summary>Let the user choose the app for the intent in ExtraIntent.</summary>
        public const string ActionChooser = "android.intent.action.CHOOSER";

        /// <summary>Mail recipients (string[]).</summary>
        public const string ExtraEmail = "android.intent.extra.EMAIL";

        /// <summary>Subject.</summary>
        public const string ExtraSubject = "android.intent.extra.SUBJECT";

        /// <summary>Body text.</summary>
        public const string ExtraText = "android.intent.extra.TEXT";

        /// <summary>Attached content (Uri).</summary>
        public const string ExtraStream = "android.intent.extra.STREAM";

        /// <summary>The intent a chooser starts.</summary>
        public const string ExtraIntent = "android.intent.extra.INTENT";

        /// <summary>The title of a chooser.</summary>
        public const string ExtraTitle = "android.intent.extra.TITLE";

        private Bundle m_Extras;

        /// <summary>
        /// An empty intent.
        /// </summary>
        public Intent()
        {
        }

        /// <summary>
        /// An intent with an action.
        /// </summary>
        public Intent(string action)
        {
            Action = action;
        }

        /// <summary>
        /// An intent with an action on the data.
        /// </summary>
        public Intent(string action, Android.Net.Uri data)
        {
            Action = action;
            Data = data;
        }

        /// <summary>
        /// An intent for the given activity class of the app.
        /// </summary>
        public Intent(Context packageContext, Type type)
        {
            ComponentType = type;
        }

        /// <summary>
        /// A copy of the intent.
        /// </summary>
        public Intent(Intent o)
        {
            Action = o.Action;
            Data = o.Data;
            Type = o.Type;
            Flags = o.Flags;
            ComponentType = o.ComponentType;
            m_Extras = o.m_Extras?.Copy();
        }

        /// <summary>
        /// The action.
        /// </summary>
        public string Action { get; set; }

        /// <summary>
        /// The data the action works on.
        /// </summary>
        public Android.Net.Uri Data { get; set; }

        /// <summary>
        /// The MIME type of the data.
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// The launch flags.
        /// </summary>
        public ActivityFlags Flags { get; set; }

        /// <summary>
        /// The activity class the intent names, or null when the system picks the receiver.
        /// </summary>
        public Type ComponentType { get; }

        /// <summary>
        /// The extras, or null when there are none.
        /// </summary>
        public Bundle Extras => m_Extras;

        /// <summary>
        /// A chooser that lets the user pick the app for the target intent.
        /// </summary>
        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.PutExtra(ExtraIntent, target);
            chooser.PutExtra(ExtraTitle, title);
            return chooser;
        }

        /// <summary>
        /// Sets the MIME type.
        /// </summary>
        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        /// <summary>
        /// Adds launch flags.
        /// </summary>
        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        /// <summary>
        /// Adds a string extra.
        /// </summary>
        public Intent PutExtra(string name, string value)
        {
            ExtrasToFill.PutString(name, value);
            return this;
        }

        /// <summary>
        /// Adds a string array extra.
        /// </summary>
        public Intent PutExtra(string name, string[] value)
        {
            ExtrasToFill.PutStringArray(name, value);
            return this;
        }

        /// <summary>
        /// Adds a parcelable extra (a Uri, an intent).
        /// </summary>
        public Intent PutExtra(string name, IParcelable value)
        {
            ExtrasToFill.PutParcelable(name, value);
            return this;
        }

        /// <summary>
        /// The string extra, or null.
        /// </summary>
        public string GetStringExtra(string name)
        {
            return m_Extras?.GetString(name);
        }

        /// <summary>
        /// The parcelable extra (a Uri, a discovered NFC tag), or null.
        /// </summary>
        public object GetParcelableExtra(string name)
        {
            return m_Extras?.Get(name);
        }

        /// <summary>
        /// The parcelable extra if it is of the class, else null.
        /// </summary>
        public object GetParcelableExtra(string name, Java.Lang.Class clazz)
        {
            var value = GetParcelableExtra(name);
            return clazz.Type.IsInstanceOfType(value) ? value : null;
        }

        /// <summary>
        /// The system fills in an extra it delivers (the NFC tag).
        /// </summary>
        internal void PutSystemExtra(string name, object value)
        {
            ExtrasToFill.Put(name, value);
        }

        private Bundle ExtrasToFill => m_Extras ??= new Bundle();
    }
}
