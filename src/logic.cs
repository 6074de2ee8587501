/*
 * Static helpers and shared state for the whole app: global fields hold paths, login arrays,
 * version and registration values that other code reads and writes directly. Settings live in an
 * INI file reached through readINI and writeINI, so path must be set before those, the signature
 * and image helpers, setLogin or checkUpdate run. checkUpdate combines isConnected, the INI values
 * and a remote version query, while updateSoftware compares versionName against a server reply.
 * The date helpers convert between the stored yyyy-MM-dd form and display forms, returning the
 * input unchanged when it doesn't parse.
 */
using System;
using System.Collections.Generic;
using Android.Database.Sqlite;
using System.IO;
using Android.Database;
using System.Net;
using System.Collections;
using System.Net.Sockets;
using Java.Util;
using Android.Content;
using Android.Content.Res;
using Android.Views;
using Android.App;
using Android.Widget;
using Android.Graphics;
using Android.Content.PM;
using System.Threading;
using System.IO.Compression;
using Android.OS;
using Android.Provider;
using System.Globalization;
using System.Timers;
using System.Net.Mail;
using System.Linq;
using Android.Telephony;

namespace dalririo
{
    /// <summary>
    /// Common Logic Class
    /// </summary>
    public static class logic //main static class. have all the times used functions
    {

        #region All Variables
        
        public static string gPath;
        public static string gImportpath;
        public static string dataPath;
        public static string sharePath;
        public static bool fulldetailflag = false;
        public static CookieContainer logincookie = new CookieContainer();
        public static HttpWebRequest postReq;
        public static byte[] imgebyte = null;
        public static string captchaText;
        /// <summary>
        /// Splitting " ~ " on '~' yields two single-space elements, so indexes 0 and 1 exist before
        /// setLogin replaces the array with the stored value.
        /// </summary>
        public static string[] portalLogin = " ~ ".Split('~');        
        public static string[] portalLoginDO;
        public static string[] portalLoginCLIA;
        public static string[] portalLoginMerchant;

        public static double version;
        public static string versionName;
        public static int dbVersion;
        public static string dbName = "licmdbcust.s3db";
        public static string upc;
        public static bool isRegistered = false;
        /// <summary>
        /// Root folder for the INI file, the data folder and the signature; iniFile and dataFolder
        /// are appended to it directly by string concatenation.
        /// </summary>
        public static string path;
        public static string importpath;

        public static string productname = "Insure Connect";
        public static bool loadExternal = false;
        public static string hintText = string.Empty;
        public static string licURL = "https://customer.onlinelic.in/";
        public static string serviceURL = "http://perfectpolicy.org/ptnew?token=123&key=";
        public static string request = string.Empty;
        public static string requestname = string.Empty;
        public static string registration_mode;
        public static string end_date;
        public static string lastrun_date;
        public static string license_key;
        
        public static string machine_id;
        public static string old_machine_id;
        public static string android_id;
        /// <summary>
        /// Keys for the login entries in the INI file; setLogin reads only the agent key here.
        /// </summary>
        public static string iniAgentLogin = "AGENTLOGIN"; public static string iniDOLogin = "DOLOGIN"; public static string iniCLIALogin = "CLIALOGIN"; public static string iniMerchantLogin = "MERCHANTLOGIN";
        public static string iniFile = "/BMAUSERS.ini";
        public static string dataFolder = "BLISSMA/";
        public static string regSMSNumber1 = "9000000000";
        public static string signature = "";
        public static int noofpages = 1;
        public static int tablecounter = 0;
        public static string modePortal = "agent";
        public static List<string> plan_number;
        public static List<string> plan_name;
        public static List<string> agcodes = new List<string>();
        public static bool isFamily = false;
        /// <summary>
        /// Set by checkUpdate either to the stored VERSION value or to a newly seeded date-based
        /// value.
        /// </summary>
        public static string dataversion = "";
        public static Database db;
        public static Database dbcust;
        /// <summary>
        /// Cleared on every connected checkUpdate call and filled with server text only when a
        /// newer data version exists.
        /// </summary>
        public static string welcomeText = "";
        public static bool isActivity1 = false;

        #endregion

        #region Common Methods

        /// <summary>
        /// Returns true only when a network lookup succeeds, both DATAMOBILE and VERSION are
        /// stored, and the server reports a parsable version newer than the stored one; every other
        /// path returns false.
        /// </summary>
        public static bool checkUpdate()
        {
            bool chk = false;
            if (isConnected())
            {
                welcomeText = "";
                string dmobile = readINI("DATAMOBILE");
                string dversion = readINI("VERSION");
                if (!string.IsNullOrEmpty(dmobile) && !string.IsNullOrEmpty(dversion))
                {
                    // The trimmed DATAMOBILE value selects the remote record; an empty or
                    // unparsable reply leaves chk false and dataversion unchanged.
                    string nwVer = urlClass.getMISUrl("http://updates.example/insureconnect?m=get&f=" + dmobile.Trim(), "");
                    if (!string.IsNullOrEmpty(nwVer) && System.Version.TryParse(nwVer, out System.Version nver))
                    {
                        System.Version cver = new System.Version(dversion);
                        // System.Version compares component by component numerically, so a stored
                        // 1.2 is older than a server 1.10.
                        if (cver.CompareTo(nver) < 0) { welcomeText = urlClass.getMISUrl("http://updates.example/insureconnect?m=gettext&f=" + dmobile.Trim(), ""); chk = true; }
                        else { dataversion = dversion; chk = false; }
                    }
                }
                else { dataversion = DateTime.Today.ToString("yy'.'MM'.'dd"); writeINI("VERSION", dataversion); }
            }
            return chk;
        }

        /// <summary>
        /// Returns an April-to-March range as "start~end" in yyyy-MM-dd; in June of year Y it gives
        /// Y-04-01~(Y+1)-03-31, in February it gives (Y-1)-04-01~Y-03-31.
        /// </summary>
        public static string GetCurrentFinancialYear()
        {
            int CurrentYear = DateTime.Today.Year;
            int PreviousYear = DateTime.Today.Year - 1;
            int NextYear = DateTime.Today.Year + 1;
            string PreYear = PreviousYear.ToString();
            string NexYear = NextYear.ToString();
            string CurYear = CurrentYear.ToString();
            string FinYear = null;
            if (DateTime.Today.Month > 3)
                FinYear = CurYear + "-04-01~" + NexYear + "-03-31";
            else
                FinYear = PreYear + "-04-01~" + CurYear + "-03-31";
            return FinYear.Trim();
        }

        public static string cutWords(string original, int maxLength)
        {
            // The length test counts characters, while Take counts whitespace-separated words; "a
            // b c d" with 3 has 7 characters and becomes "a b c".
            if (original.Length > maxLength)
                return string.Join(" ", original.Split().Take(maxLength));
            return original;
        }

        /// <summary>
        /// Returns the first file matching logo.* under dataPath's Profile folder, or an empty
        /// string when none exists or the folder can't be read.
        /// </summary>
        public static string getLogoFile()
        {
            string logoFilePath = string.Empty;
            try
            {
                string strPath = dataPath + "Profile/";
                DirectoryInfo di = new DirectoryInfo(strPath);
                foreach (FileInfo fi in di.GetFiles("logo.*"))
                {
                    logoFilePath = strPath + fi.Name;
                    break;
                }
            }
            catch { logoFilePath = string.Empty; }
            return logoFilePath;
        }

        /// <summary>
        /// Input longer than 10 characters keeps only its last 10 and gains +91, so a leading 0
        /// plus ten digits becomes +91 and those ten digits; shorter input is only trimmed.
        /// </summary>
        public static string cleanMobileNo(string mobile)
        {
            mobile = mobile.Trim();
            if (mobile.Length > 10) { mobile = mobile.Substring(mobile.Length - 10, 10); return "+91" + mobile; }
            else return mobile;
        }

        /// <summary>
        /// The server reply is expected as "version|payload"; the result is "true|payload" when
        /// that version beats versionName, otherwise a user-facing message, so callers test for the
        /// "true|" prefix.
        /// </summary>
        public static string updateSoftware()
        {
            string resp = string.Empty;
            try
            {
                WebRequest httpReq = WebRequest.Create("http://updates.example/index.php?route=information/download/api&product_code=" + upc);
                using WebResponse httpResp = httpReq.GetResponse();
                using StreamReader httpRdr = new StreamReader(httpResp.GetResponseStream());
                string data = httpRdr.ReadToEnd();
                if (string.IsNullOrEmpty(data))
                    resp = "Your " + productname + " is already uptodate!";
                else
                {
                    string[] vers = data.Split('|');
                    System.Version cver = new System.Version(versionName);
                    // vers[1] is read only on the newer-version branch; any exception, including
                    // an unparsable version, becomes the support message.
                    System.Version nver = new System.Version(vers[0]);
                    if (cver.CompareTo(nver) < 0)
                        resp = "true|" + vers[1];
                    else
                        resp = "Your " + productname + " is already uptodate!";
                }
            }
            catch (Exception) { resp = "Error updating " + productname + ", please contact support!"; }
            return resp;
        }

        public static void sendDirectSMS(string number, string sms)
        {
            if (!string.IsNullOrEmpty(number) && !string.IsNullOrEmpty(sms))
            {
                // The rupee sign is replaced with plain text before the length check, so the
                // 160-character test applies to the replaced text.
                sms = sms.Replace("₹", "Rs.");
                if (sms.Length > 160)
                {
                    // Longer texts are divided into parts and sent as one multipart message to the
                    // cleaned number; shorter ones go to number exactly as given.
                    IList<string> texts = SmsManager.Default.DivideMessage(sms);
                    // Null intents mean no sent or delivery status is reported back.
                    SmsManager.Default.SendMultipartTextMessage(cleanMobileNo(number), null, texts, null, null);
                }
                else
                    SmsManager.Default.SendTextMessage(number, null, sms, null, null);
            }
        }

        /// <summary>
        /// Runs method on a thread-pool thread, silently discarding any exception it throws, then
        /// always runs callback on that same pool thread, not the UI thread.
        /// </summary>
        public static void RunAsynchronously(Action method, Action callback)
        {
            System.Threading.ThreadPool.QueueUserWorkItem(_ =>
            {
                try { method(); }
                catch (System.Threading.ThreadAbortException) { }
                catch (Exception) { }
                // Exceptions thrown by callback itself are not caught here.
                if (callback != null) callback();
            });
        }
        
        public static string getModeName(string mode)
        {
            // Maps single-letter payment-mode codes to names; "P" passes through unchanged and any
            // other code gives an empty string.
            if (mode == "Y") return "Yearly"; if (mode == "H") return "Half Yearly"; if (mode == "M") return "Monthly";
            else if (mode == "Q") return "Quarterly"; else if (mode == "S") return "Single"; else if (mode == "P") return "P"; else return string.Empty;
        }

        /// <summary>
        /// converts to dd/MM/yyyy
        /// </summary>
        public static string formatDate(string value)
        {
            // Null or empty gives "N/A"; text not in yyyy-MM-dd form is returned unchanged.
            if (!string.IsNullOrEmpty(value))
            {
                string formattedDate;
                try
                {
                    DateTime dtIn = DateTime.ParseExact(value, "yyyy-MM-dd", null);
                    formattedDate = dtIn.ToString("dd/MM/yyyy");
                }
                catch { formattedDate = value; }
                return formattedDate;
            }
            else return "N/A";
        }

        /// <summary>
        /// converts to yyyy-MM-dd
        /// </summary>
        public static string dbInDate(string value)
        {
            // Reverse of dbOutDate; unlike formatDate, null or empty input is returned as is.
            if (!string.IsNullOrEmpty(value))
            {
                string formattedDate;
                try
                {
                    DateTime dtIn = DateTime.ParseExact(value, "dd-MM-yyyy", null);
                    formattedDate = dtIn.ToString("yyyy-MM-dd");
                }
                catch { formattedDate = value; }
                return formattedDate;
            }
            else return value;
        }

        /// <summary>
        /// converts to dd-MM-yyyy
        /// </summary>
        public static string dbOutDate(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                string formattedDate;
                try
                {
                    DateTime dtIn = DateTime.ParseExact(value, "yyyy-MM-dd", null);
                    formattedDate = dtIn.ToString("dd-MM-yyyy");
                }
                catch { formattedDate = value; }
                return formattedDate;
            }
            else return value;
        }

        /// <summary>
        /// converts to dd-MMM-yy
        /// </summary>
        public static string toDate(string value)
        {
            // MMM uses the current culture's month abbreviations because ParseExact and ToString
            // get no explicit culture.
            if (!string.IsNullOrEmpty(value))
            {
                string formattedDate;
                try
                {
                    DateTime dtIn = DateTime.ParseExact(value, "yyyy-MM-dd", null);
                    formattedDate = dtIn.ToString("dd-MMM-yy");
                }
                catch { formattedDate = value; }
                return formattedDate;
            }
            else return "N/A";
        }

        /// <summary>
        /// converts to decimal value to a specified currency type
        /// </summary>
        public static string toCurrency(double value, bool sms = false)
        {
            string formattedCurrency;
            if (!sms)
            {
                try
                {
                    // Formats with the hi-IN culture's currency symbol and digit grouping; if that
                    // culture can't be created, a plain "₹ " prefix on the raw number is used.
                    formattedCurrency = string.Format(new CultureInfo("hi-IN"), "{0:c}", value);
                }
                catch { formattedCurrency = "₹ " + value; }
            }
            else
                return "Rs. " + string.Format("{0:n}", value);
            return formattedCurrency;
        }

        /// <summary>
        /// Detects the mobile platform
        /// </summary>
        public static int androidVersion()
        {
            // Build.VERSION.Sdk is a string; 0 is returned when it doesn't parse as an integer.
            try { return int.Parse(Android.OS.Build.VERSION.Sdk); }
            catch { return 0; }
        }

        /// <summary>
        /// Displays a long message
        /// </summary>
        public static void msg(Android.Content.Context context, string str)
        {
            Android.Widget.Toast toast = Android.Widget.Toast.MakeText(context, str, Android.Widget.ToastLength.Long);
            toast.Show();
        }

        /// <summary>
        /// To set login value from ini file 
        /// </summary>
        public static void setLogin()
        {
            // When no INI file exists, readINI returns null and Split throws; the catch leaves
            // portalLogin at its previous value.
            try { portalLogin = readINI(iniAgentLogin).Split('~'); }
            catch { }
        }

        /// <summary>
        /// To set Registration values 
        /// </summary>
        public static void setRegValues()
        {
        }

        /// <summary>
        /// Read INI File
        /// </summary>
        /// <param name="key">String</param>
        /// <returns>String</returns>
        public static string readINI(string key)
        {
            // Returns null when the INI file is absent, which callers such as checkUpdate treat as
            // missing.
            if (File.Exists(path + logic.iniFile))
            {
                iniClass myIni = new iniClass(path + logic.iniFile);
                return myIni.get(key);
            }
            return null;
        }

        /// <summary>
        /// Write INI File
        /// </summary>
        /// <param name="key">String</param>
        /// <param name="value">String</param>
        public static void writeINI(string key, string value)
        {
            // Creates the INI object even if the file doesn't exist yet; save must follow set for
            // the value to be persisted.
            iniClass myIni = new iniClass(path + logic.iniFile);
            myIni.set(key, value);
            myIni.save();
        }

        /// <summary>
        /// Save Image to File
        /// </summary>
        /// <param name="picture">Picture</param>
        /// <param name="name">String</param>
        /// <returns>String</returns>
        public static string saveImage(Android.Graphics.Picture picture, string name)
        {
            try
            {
                if (!Directory.Exists(path + dataFolder)) { Directory.CreateDirectory(path + dataFolder); }
                // The bitmap is sized to the picture and the picture is drawn onto it before
                // compression.
                Bitmap bitmap = Bitmap.CreateBitmap(picture.Width, picture.Height, Bitmap.Config.Argb8888); //ARGB_8888
                Canvas canvas = new Canvas(bitmap);
                picture.Draw(canvas);
                string imgFile = path + dataFolder + name + ".png";
                using var stream = new FileStream(imgFile, FileMode.Create, FileAccess.ReadWrite);
                // PNG is lossless, so the quality argument has no effect on the output.
                bitmap.Compress(Bitmap.CompressFormat.Png, 80, stream);
                stream.Close();
                return imgFile;
            }
            catch { return "false"; }
        }

        /// <summary>
        /// To save Signature File
        /// </summary>
        /// <param name="fileBytes">FileBytes</param>
        /// <param name="name">String</param>
        /// <returns>String</returns>
        public static string writeSignature(string fileBytes, string name = "blissmasig.dll")
        {
            try
            {
                if (!Directory.Exists(path + dataFolder)) { Directory.CreateDirectory(path + dataFolder); }
                string imgFile = path + dataFolder + name;
                // Any existing file is deleted first, so the new text fully replaces it.
                if (File.Exists(imgFile)) { File.Delete(imgFile); }
                File.WriteAllText(imgFile, fileBytes);
                return imgFile;
            }
            catch { return "false"; }
        }

        /// <summary>
        /// To Read Signature File
        /// </summary>
        /// <returns>String</returns>
        public static string readSignature()
        {
            // Always reads the default signature name, so a signature written under another name
            // isn't returned here.
            try
            {
                string imgFile = path + dataFolder + "blissmasig.dll";
                if (File.Exists(imgFile))
                {
                    // Two leading newlines let the signature be appended directly below a message
                    // body; a missing file gives an empty string.
                    return "\n\n" + File.ReadAllText(imgFile);
                }
                return string.Empty;
            }
            catch { return "false"; }
        }

        /// <summary>
        /// To detect android Connectivity
        /// </summary>
        /// <returns>bool</returns>
        public static bool isConnected()
        {
            // Connectivity is judged by a synchronous DNS lookup of a fixed public host, which
            // blocks the caller; any failure returns false.
            try
            {
                Dns.GetHostEntry("www.google.com");
                return true;
            }
            catch { return false; }
        }

        #endregion
    }
}
