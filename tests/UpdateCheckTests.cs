using System;
using System.Net;
using System.Net.Sockets;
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
        private readonly object configuredService = Properties.Settings.Default[ServiceSetting];
        private UpdateServiceStandIn service;

        public UpdateCheckTests()
        {
            NewSettingsFolder();
        }

        /// <summary>Starts the update service stand-in on a free port and points the add-in at it.</summary>
        private void StartService(string newestVersion)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            this.service = new UpdateServiceStandIn(port, newestVersion, "http://updates.example/news");
            Properties.Settings.Default[ServiceSetting] = "http://127.0.0.1:" + port + "/UpdateService.asmx";
        }

        public void Dispose()
        {
            Properties.Settings.Default[ServiceSetting] = this.configuredService;
            if (this.service != null)
                this.service.Dispose();
        }

        [Fact]
        public void NewerVersionShowsTheBannerWithItsLinkUntilClosed()
        {
            StartService("99.1.0.0");
            MainTabUserControl tab = new MainTabUserControl(982, 565, new RecordingConsoleServices());
            Panel banner = Field<Panel>(tab, "pnlUpdate");
            for (int i = 0; i < 100 && !banner.Visible; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(50);
            }

            Assert.True(banner.Visible);
            HtmlLinkPanelExt link = Field<HtmlLinkPanelExt>(tab, "lnkUpdate");
            Assert.Equal(String.Format(Properties.Resources.UpdateAvailable, "99.1.0.0", Properties.Resources.TabText), link.Text);
            Assert.Equal("http://updates.example/news", link.Url);
            Field<Button>(tab, "btnUpdateClose").PerformClick();
            Assert.False(banner.Visible);
        }

        [Fact]
        public void OnlyANewerVersionForThisCertificateIsAnUpdate()
        {
            StartService("99.1.0.0");
            UpdateCheck check = new UpdateCheck();
            Assert.True(check.CheckAvailability());
            Assert.Equal(new Version(99, 1, 0, 0), check.AvailableVersion);
            this.service.Dispose();

            StartService(UpdateCheck.CurrentVersion.ToString());
            Assert.False(new UpdateCheck().CheckAvailability());
        }
    }
}
