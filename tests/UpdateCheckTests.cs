/*
 * Tests the add-in's update check against a local HTTP service whose newest version each test
 * picks. The constructor calls NewSettingsFolder, and StartService points the shared service-URL
 * setting at a fresh listener. Dispose puts the setting back and stops the listener. Tests build
 * either the main tab, waiting on its background check, or an UpdateCheck called directly. The
 * last test answers with a hand-built SOAP reply instead of UpdateServiceStandIn.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.HomeServer.HomeServerConsoleTab.WHSAdmin;
using SellaTor.WHSAddIns.Controls;
using SellaTor.WHSAdmin.Common;
using UpdateServiceStub;
using Xunit;
using static SellaTor.WHSAdmin.Tests.TestEnvironment;

namespace SellaTor.WHSAdmin.Tests
{
    public class UpdateCheckTests : IDisposable
    {
        private const string ServiceSetting = "HomeServerConsoleTab_WHSAdmin_WHSAddins_Service_UpdateService";
        /// <summary>
        /// Read when the instance is created, so Dispose can write back whatever URL was set before
        /// this test changed it.
        /// </summary>
        private readonly object configuredService = Properties.Settings.Default[ServiceSetting];
        private UpdateServiceStandIn service;

        /// <summary>
        /// xUnit makes a new instance per test, so NewSettingsFolder runs before every test.
        /// </summary>
        public UpdateCheckTests()
        {
            NewSettingsFolder();
        }

        /// <summary>
        /// Port 0 lets the OS choose an unused loopback port. The listener is stopped right away,
        /// so the port is only known to be free at that moment.
        /// </summary>
        private static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>Starts the update service stand-in on a free port and points the add-in at it.</summary>
        private void StartService(string newestVersion)
        {
            int port = FreePort();
            this.service = new UpdateServiceStandIn(port, newestVersion, "http://updates.example/news");
            // The add-in reads this setting, so any UpdateCheck made after this call talks to the
            // local listener.
            Properties.Settings.Default[ServiceSetting] = "http://127.0.0.1:" + port + "/UpdateService.asmx";
        }

        public void Dispose()
        {
            Properties.Settings.Default[ServiceSetting] = this.configuredService;
            if (this.service != null)
                this.service.Dispose();
        }

        /// <summary>A new main tab, once its first update check has finished.</summary>
        private static MainTabUserControl TabAfterUpdateCheck()
        {
            // Building the tab starts its first check on the bwUpdateCheck worker.
            MainTabUserControl tab = new MainTabUserControl(982, 565, new RecordingConsoleServices());
            BackgroundWorker worker = Field<BackgroundWorker>(tab, "bwUpdateCheck");
            // Always polls at least 5 times (250 ms), so a worker that has not started yet is not
            // taken as finished. It gives up after 100 polls (about 5 s). For example, if IsBusy
            // goes false at i = 2, polling still goes on until i reaches 5.
            for (int i = 0; i < 100 && (worker.IsBusy || i < 5); i++)
            {
                // DoEvents pumps the message queue, so completion work posted back to this thread
                // can update the banner before the asserts.
                Application.DoEvents();
                Thread.Sleep(50);
            }
            return tab;
        }

        [Fact]
        public void NewerVersionShowsTheBannerWithItsLinkUntilClosed()
        {
            StartService("99.1.0.0");
            MainTabUserControl tab = TabAfterUpdateCheck();
            Panel banner = Field<Panel>(tab, "pnlUpdate");

            Assert.True(banner.Visible);
            HtmlLinkPanelExt link = Field<HtmlLinkPanelExt>(tab, "lnkUpdate");
            Assert.Equal(String.Format(Properties.Resources.UpdateAvailable, "99.1.0.0", Properties.Resources.TabText), link.Text);
            Assert.Equal("http://updates.example/news", link.Url);
            Field<Button>(tab, "btnUpdateClose").PerformClick();
            Assert.False(banner.Visible);
        }

        [Fact]
        public void NoBannerWhenNotificationIsOff()
        {
            UserSettings settings = Properties.Resources.ReadSettings();
            // The setting is saved before the tab is built, so the tab's check already sees
            // notifications turned off.
            settings.UpdateNotification = false;
            Properties.Resources.SaveSettings(settings);
            StartService("99.1.0.0");
            Assert.False(Field<Panel>(TabAfterUpdateCheck(), "pnlUpdate").Visible);
        }

        [Fact]
        public void OnlyANewerVersionForThisCertificateIsAnUpdate()
        {
            StartService("99.1.0.0");
            UpdateCheck check = new UpdateCheck();
            Assert.True(check.CheckAvailability());
            Assert.Equal(new Version(99, 1, 0, 0), check.AvailableVersion);
            // Stops the first listener before StartService opens a second one on a new port.
            this.service.Dispose();

            // A newest version equal to CurrentVersion must not count as an update.
            StartService(UpdateCheck.CurrentVersion.ToString());
            Assert.False(new UpdateCheck().CheckAvailability());
        }

        [Fact]
        public void AReplyForAnotherCertificateIsNoUpdate()
        {
            int port = FreePort();
            // The `using` block stops the listener even when an assert fails.
            using (HttpListener otherService = new HttpListener())
            {
                otherService.Prefixes.Add("http://127.0.0.1:" + port + "/");
                otherService.Start();
                // Handles exactly one request. The reply carries a freshly generated Guid as
                // certID, with a newer Version.
                otherService.BeginGetContext(result =>
                {
                    HttpListenerContext context = otherService.EndGetContext(result);
                    byte[] reply = Encoding.UTF8.GetBytes(
                        "<soap:Envelope xmlns:soap='http://schemas.xmlsoap.org/soap/envelope/'><soap:Body>" +
                        "<WHSAdminUpdateCheckResponse xmlns='http://updates.example/'><WHSAdminUpdateCheckResult>" +
                        "<certID>" + Guid.NewGuid() + "</certID><InfoURL>http://updates.example/news</InfoURL><Version>99.1.0.0</Version>" +
                        "</WHSAdminUpdateCheckResult></WHSAdminUpdateCheckResponse></soap:Body></soap:Envelope>");
                    context.Response.ContentType = "text/xml; charset=utf-8";
                    context.Response.OutputStream.Write(reply, 0, reply.Length);
                    context.Response.Close();
                }, null);
                Properties.Settings.Default[ServiceSetting] = "http://127.0.0.1:" + port + "/UpdateService.asmx";

                UpdateCheck check = new UpdateCheck();
                Assert.False(check.CheckAvailability());
                Assert.Equal(new Version(), check.AvailableVersion);
            }
        }
    }
}
