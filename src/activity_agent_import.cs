using System.IO;
using System.Linq;
using Android.App;
using Android.OS;

namespace dalririo
{
    /// <summary>
    /// Import screen, opened when there is no data file: the agent's data zip placed in
    /// logic.gImportpath is unzipped into logic.dataPath, and the data file from it is put where
    /// SplashActivity looks for it before the main screen opens.
    /// </summary>
    [Activity(Label = "Import")]
    public class activity_agent_import : Activity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            if (!Directory.Exists(logic.gImportpath))
                Directory.CreateDirectory(logic.gImportpath);

            string zipFile = Directory.GetFiles(logic.gImportpath, "*.zip").FirstOrDefault();
            if (zipFile == null)
            {
                logic.msg(this, "Place your data zip in " + logic.gImportpath + " and open " + logic.productname + " again.");
                return;
            }

            string dataFile = logic.dataPath + logic.dbName;
            if (!ImportData.processDownload(zipFile).Result || !File.Exists(dataFile))
            {
                logic.msg(this, "Import of " + Path.GetFileName(zipFile) + " failed.");
                return;
            }

            Directory.CreateDirectory(logic.path);
            File.Copy(dataFile, Path.Combine(logic.path, logic.dbName), true);

            logic.db = new Database(this);
            logic.isActivity1 = true;
            StartActivity(typeof(Activity1));
            Finish();
        }
    }
}
