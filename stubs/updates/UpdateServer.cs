// Stand-in for the update server behind http://updates.example/, which cannot be had here: it
// answers the three requests that the app sends, from files in the folder it is given.
//   /insureconnect?m=get&f=MOBILE       the data version kept in MOBILE.version
//   /insureconnect?m=gettext&f=MOBILE   the welcome text kept in MOBILE.text
//   /index.php?route=information/download/api&product_code=CODE
//                                       "version|link" kept in CODE.download
// A missing file gives an empty body. It listens on port 80 of the address that updates.example
// resolves to, so /etc/hosts must point that name at this machine (see README.md).
//   dotnet run --project stubs/updates -- FOLDER
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

public static class UpdateServer
{
    public static HttpListener Start(string folder)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add("http://updates.example:80/");
        listener.Start();
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                try { Answer(listener.GetContext(), folder); }
                catch (Exception) { }
            }
        }) { IsBackground = true }.Start();
        return listener;
    }

    static void Answer(HttpListenerContext context, string folder)
    {
        var query = context.Request.QueryString;
        string file = context.Request.Url.AbsolutePath switch
        {
            "/insureconnect" when query["m"] == "get" => query["f"] + ".version",
            "/insureconnect" when query["m"] == "gettext" => query["f"] + ".text",
            "/index.php" when query["route"] == "information/download/api" => query["product_code"] + ".download",
            _ => null
        };
        string path = file == null ? null : Path.Combine(folder, Path.GetFileName(file));
        byte[] body = path != null && File.Exists(path) ? Encoding.UTF8.GetBytes(File.ReadAllText(path).Trim()) : new byte[0];
        context.Response.StatusCode = file == null ? 404 : 200;
        context.Response.OutputStream.Write(body);
        context.Response.Close();
    }

    static void Main(string[] args)
    {
        Start(args[0]);
        Console.WriteLine("Answering for updates.example from " + Path.GetFullPath(args[0]));
        Thread.Sleep(Timeout.Infinite);
    }
}
