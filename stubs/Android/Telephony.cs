// Stand-in for Android.Telephony of the Android platform: the phone's SMS sender, which keeps
// and prints what was sent instead of sending it.
using System.Collections.Generic;
using Android.App;

namespace Android.Telephony
{
    public class SmsManager
    {
        public static SmsManager Default { get; } = new SmsManager();

        /// <summary>Each message part sent, with its number.</summary>
        public readonly List<(string To, string Text)> Sent = new List<(string To, string Text)>();

        /// <summary>One part up to 160 characters; a longer text in parts of 153, as GSM sends them.</summary>
        public IList<string> DivideMessage(string text)
        {
            var parts = new List<string>();
            if (text.Length <= 160) parts.Add(text);
            else for (int i = 0; i < text.Length; i += 153) parts.Add(text.Substring(i, System.Math.Min(153, text.Length - i)));
            return parts;
        }

        public void SendTextMessage(string destinationAddress, string scAddress, string text, PendingIntent sentIntent, PendingIntent deliveryIntent)
        {
            Sent.Add((destinationAddress, text));
            Device.Show("[sms] " + destinationAddress + ": " + text);
        }

        public void SendMultipartTextMessage(string destinationAddress, string scAddress, IList<string> parts, IList<PendingIntent> sentIntents, IList<PendingIntent> deliveryIntents)
        {
            foreach (string part in parts) SendTextMessage(destinationAddress, scAddress, part, null, null);
        }
    }
}
