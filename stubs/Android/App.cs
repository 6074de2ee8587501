// Stand-in for Android.App of the Android platform: activities are created and run by
// Context.StartActivity (OnCreate, then OnResume), and what they show goes to Android.Device.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public string Label { get; set; }
    }

    public class Activity : Context
    {
        public bool IsFinishing { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState) { }

        protected virtual void OnResume() { }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }

        internal void Launch()
        {
            // OnCreate runs with a null bundle, then OnResume, both inside the starting call;
            // Android runs them later and calls OnStart between them.
            OnCreate(null);
            OnResume();
        }

        public void Finish()
        {
            IsFinishing = true;
            Device.Show("[finish] " + GetType().Name);
        }
    }

    public class ListActivity : Activity
    {
        IListAdapter adapter;

        public ListActivity() { ListView = new ListView(this); }

        public ListView ListView { get; }

        public IListAdapter ListAdapter
        {
            get => adapter;
            set
            {
                adapter = value;
                for (int i = 0; i < value.Count; i++) Device.Show("[list] " + value.GetItem(i));
            }
        }

        protected virtual void OnListItemClick(ListView l, View v, int position, long id) { }

        internal void Click(ListView l, View v, int position, long id) => OnListItemClick(l, v, position, id);
    }

    public class Application : Context
    {
        public static Context Context { get; } = new Application();
    }

    public class PendingIntent { }

    public class AlertDialog
    {
        public string Title { get; private set; }
        public string Message { get; private set; }
        public readonly Dictionary<string, EventHandler> Buttons = new Dictionary<string, EventHandler>();

        /// <summary>The user presses the button with this text; the dialog closes.</summary>
        public void Press(string button)
        {
            Device.Dialogs.Remove(this);
            Device.Show("[press] " + button);
            Buttons[button](this, EventArgs.Empty);
        }

        public class Builder
        {
            readonly AlertDialog dialog = new AlertDialog();

            public Builder(Context context) { }

            public Builder SetTitle(string title) { dialog.Title = title; return this; }

            public Builder SetMessage(string message) { dialog.Message = message; return this; }

            /// <summary>
            /// Buttons are keyed only by their text, so a second positive button with other text is
            /// added beside the first, where Android replaces the first.
            /// </summary>
            public Builder SetPositiveButton(string text, EventHandler handler) { dialog.Buttons[text] = handler; return this; }

            public Builder SetNegativeButton(string text, EventHandler handler) { dialog.Buttons[text] = handler; return this; }

            public AlertDialog Show()
            {
                Device.Dialogs.Add(dialog);
                Device.Show("[dialog] " + dialog.Title + "\n" + dialog.Message + "\n" + string.Join(" ", dialog.Buttons.Keys.Select(b => "[" + b + "]")));
                return dialog;
            }
        }
    }
}
