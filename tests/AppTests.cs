/*
 * Checks helper methods of logic against files in the test's temporary storage and against the SMS
 * manager's record of sent parts. Tests that touch files call Open first, which builds an empty
 * data file and launches the app so logic.path points into that folder. The SMS and formatting
 * tests need no launch.
 */
using System;
using System.IO;
using System.Linq;
using Android.Graphics;
using Android.Telephony;
using Xunit;

namespace dalririo.Tests
{
    public class AppTests : Phone
    {
        [Fact]
        public void Settings_keep_other_keys_and_comment_lines()
        {
            Open();
            File.WriteAllLines(logic.path + logic.iniFile, new[] { "; agent settings", "NAME:Ravi", "", "AGENTLOGIN:agent~secret", "SITE:http://agent.example" });

            // VERSION is absent, so it is appended as the last line. NAME exists, so the next
            // write replaces it in place and leaves the comment and blank lines as they were.
            logic.writeINI("VERSION", "26.1.1");
            logic.writeINI("NAME", "Meera");

            Assert.Equal(new[] { "; agent settings", "NAME:Meera", "", "AGENTLOGIN:agent~secret", "SITE:http://agent.example", "VERSION:26.1.1" }, File.ReadAllLines(logic.path + logic.iniFile));
            Assert.Equal("26.1.1", logic.readINI("VERSION"));
            Assert.Equal("http://agent.example", logic.readINI("SITE"));
            Assert.Null(logic.readINI("MISSING"));
            // setLogin splits the AGENTLOGIN value at the tilde, so agent~secret gives agent and
            // secret.
            logic.setLogin();
            Assert.Equal(new[] { "agent", "secret" }, logic.portalLogin);
        }

        [Fact]
        public void Sms_goes_whole_to_the_number_given_or_in_parts_to_the_cleaned_number()
        {
            logic.sendDirectSMS("9876543210", "Premium ₹1045 due");
            Assert.Equal(("9876543210", "Premium Rs.1045 due"), SmsManager.Default.Sent.Single());

            SmsManager.Default.Sent.Clear();
            // 200 characters exceed 160, so DivideMessage cuts parts of 153 and 47, and the spaces
            // are removed from the number before each part is sent.
            string text = new string('x', 200);
            logic.sendDirectSMS("+91 9876543210", text);
            Assert.Equal(2, SmsManager.Default.Sent.Count);
            Assert.All(SmsManager.Default.Sent, s => Assert.Equal("+919876543210", s.To));
            Assert.Equal(text, string.Concat(SmsManager.Default.Sent.Select(s => s.Text)));

            SmsManager.Default.Sent.Clear();
            logic.sendDirectSMS("", text);
            Assert.Empty(SmsManager.Default.Sent);
        }

        [Fact]
        public void Signature_logo_and_image_files()
        {
            Open();
            Assert.Equal("", logic.readSignature());
            Assert.True(File.Exists(logic.writeSignature("Meera, agent")));
            Assert.Equal("\n\nMeera, agent", logic.readSignature());
            Assert.Equal("", logic.getLogoFile());

            var picture = new Picture();
            picture.BeginRecording(40, 30);
            string file = logic.saveImage(picture, "card");
            Assert.EndsWith("card.png", file);
            byte[] png = File.ReadAllBytes(file);
            Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
            // In a PNG the 8-byte signature and the IHDR chunk's length and type come first, so
            // bytes 16 to 23 hold the width 40 and the height 30 as big-endian 32-bit numbers.
            Assert.Equal(new byte[] { 0, 0, 0, 40, 0, 0, 0, 30 }, png.Skip(16).Take(8));
        }

        [Fact]
        public void Helpers_format_dates_money_modes_numbers_and_words()
        {
            Assert.Equal("20/07/2026 N/A 2026-7-20", logic.formatDate("2026-07-20") + " " + logic.formatDate("") + " " + logic.formatDate("2026-7-20"));
            Assert.Equal("2026-07-20 20-07-2026 ", logic.dbInDate("20-07-2026") + " " + logic.dbOutDate("2026-07-20") + " " + logic.dbInDate(""));
            Assert.Equal("20-Jul-26 bad N/A", logic.toDate("2026-07-20") + " " + logic.toDate("bad") + " " + logic.toDate(null));
            // Indian digit grouping: 1234567.5 becomes 12,34,567.50 after the rupee sign.
            Assert.Equal("₹12,34,567.50", logic.toCurrency(1234567.5));
            Assert.Equal("Rs. 1,045.00", logic.toCurrency(1045, true));
            // Known mode letters give names, while P comes back unchanged and the unknown X gives
            // an empty string.
            Assert.Equal("Yearly,Half Yearly,Quarterly,Monthly,Single,P,", string.Join(",", new[] { "Y", "H", "Q", "M", "S", "P", "X" }.Select(logic.getModeName)));
            Assert.Equal("9876543210 +919876543210", logic.cleanMobileNo(" 9876543210 ") + " " + logic.cleanMobileNo("09876543210"));
            Assert.Equal("one two|short words", logic.cutWords("one two three four", 2) + "|" + logic.cutWords("short words", 20));

            // The result is start~end, running from 1 April to 31 March, and today must fall
            // inside it.
            string[] year = logic.GetCurrentFinancialYear().Split('~');
            Assert.EndsWith("-04-01", year[0]);
            Assert.Equal(DateTime.Parse(year[0]).AddYears(1).AddDays(-1), DateTime.Parse(year[1]));
            Assert.InRange(DateTime.Today, DateTime.Parse(year[0]), DateTime.Parse(year[1]));
        }
    }
}
