/*
 * These tests cover the data and software update checks against a local HttpListener that serves
 * files from a temporary folder. The constructor starts the server and opens the app, and Dispose
 * closes the server. Each test writes the reply files it needs before calling the check.
 */
using System;
using System.IO;
using System.Net;
using Xunit;

namespace dalririo.Tests
{
    /// <summary>Against the update server stand-in, answering from a folder that each test fills.</summary>
    public class UpdateTests : Phone, IDisposable
    {
        readonly string served = Directory.CreateTempSubdirectory("updates").FullName;
        readonly HttpListener server;

        public UpdateTests()
        {
            server = UpdateServer.Start(served);
            Open();
        }

        public void Dispose() => server.Close();

        [Fact]
        public void Data_update_check_compares_the_version_kept_for_the_agents_mobile()
        {
            // With nothing served, the check returns false but still stores today's date in
            // VERSION, formatted as yy.MM.dd.
            Assert.False(logic.checkUpdate());
            Assert.Equal(DateTime.Today.ToString("yy'.'MM'.'dd"), logic.readINI("VERSION"));

            logic.writeINI("DATAMOBILE", "9876543210");
            logic.writeINI("VERSION", "26.1.1");
            // The served version 26.2.1 is newer than the kept 26.1.1, so the check returns true
            // and loads the matching text file into welcomeText.
            File.WriteAllText(served + "/9876543210.version", "26.2.1");
            File.WriteAllText(served + "/9876543210.text", "New policies are ready");
            Assert.True(logic.checkUpdate());
            Assert.Equal("New policies are ready", logic.welcomeText);

            File.WriteAllText(served + "/9876543210.version", "26.1.1");
            // Clearing dataversion shows that an equal reply still records the served version
            // while reporting no update.
            logic.dataversion = "";
            Assert.False(logic.checkUpdate());
            Assert.Equal("26.1.1", logic.dataversion);

            // A reply that is not a version string gives false and does not throw.
            File.WriteAllText(served + "/9876543210.version", "<html>Not found</html>");
            Assert.False(logic.checkUpdate());
        }

        [Fact]
        public void Software_update_check_offers_a_newer_version_only()
        {
            string upToDate = "Your " + logic.productname + " is already uptodate!";
            logic.versionName = "1.0";
            Assert.Equal(upToDate, logic.updateSoftware());

            // The reply has the form version|url; 1.1 beats versionName 1.0, so the result is
            // "true|" followed by the url.
            File.WriteAllText(served + "/BACON.download", "1.1|http://updates.example/app.apk");
            Assert.Equal("true|http://updates.example/app.apk", logic.updateSoftware());

            File.WriteAllText(served + "/BACON.download", "1.0|http://updates.example/app.apk");
            Assert.Equal(upToDate, logic.updateSoftware());

            // With the server closed the request fails, and updateSoftware returns the support
            // message.
            server.Close();
            Assert.Equal("Error updating " + logic.productname + ", please contact support!", logic.updateSoftware());
        }
    }
}
