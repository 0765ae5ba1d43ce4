namespace Microsoft.HomeServer.HomeServerConsoleTab.WHSAdmin
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    using Microsoft.HomeServer.Extensibility;
    using SellaTor.WHSAdmin.Common;

    /// <summary>
    /// This class is the main class for the Windows Home Server Add-In.<br/>
    /// It acts as an bridge between the Windows Home Server and its UI.<br/>
    /// It implements the <see cref="IConsoleTab"/> - as a root element for its TabControl part.<br/>
    /// The Next Parameter is not used. 
    /// </summary>
    public class HomeServerTabExtender : ITabExtender, IConsoleTab
    {
        /// <summary>
        /// Built lazily by TabControl, so nothing is created until the console asks for the tab.
        /// </summary>
        MainTabUserControl _tabControl;
        private IConsoleServices ConsoleServices { get; set; }
        private int Width { get; set; }
        private int Height { get; set; }


        #region Constructions

        /// <summary>
        /// The ctor for the HomeServerTabExtender.
        /// </summary>
        /// <param name="width">The width value for the tab control.</param>
        /// <param name="height">The height value for the tab contol.</param>
        /// <param name="consoleServices">Reference to the console services.</param>
        public HomeServerTabExtender(int width, int height, IConsoleServices consoleServices)
        {
            // These values are kept only so the tab control can be built later, on first access.
            this.Width = width;
            this.Height = height;
            this.ConsoleServices = consoleServices;
        }
        #endregion

        #region IConsoleTab

        /// <summary>
        /// Not Implemented, returns always <c>false</c>
        /// </summary>
        /// <returns><c>False</c></returns>
        public bool GetHelp()
        {
            return false;
        }

        public Guid SettingsGuid
        {
            // The resource string is parsed on every read. A malformed value makes new Guid throw
            // a FormatException.
            get { return new Guid(SellaTor.WHSAdmin.Properties.Resources.AddInGUID); }
        }

        /// <summary>
        /// Gets the tab control, created on first access.
        /// </summary>
        public Control TabControl
        {
            get
            {
                // Created once with the stored size and services. Later reads return the same
                // instance.
                if (this._tabControl == null)
                {
                    this._tabControl = new MainTabUserControl(this.Width, this.Height, this.ConsoleServices);
                }
                return this._tabControl;
            }
        }

        /// <summary>
        /// Gets the icon of the WHSAdmin tab extender.
        /// </summary>
        public Bitmap TabImage
        {
            get { return SellaTor.WHSAdmin.Properties.Resources.WHSAdmin; }
        }

        /// <summary>
        /// Gets the displayname of the tab.
        /// </summary>
        public string TabText
        {
            get { return SellaTor.WHSAdmin.Properties.Resources.TabText; }

        }

        #endregion

        public ITabExtender Next
        {
            // No further extender follows this one in the chain.
            get { return null; }
        }

        public void Prepare()
        {
        }

        /// <summary>
        /// invokes the refresh method on the tab
        /// </summary>
        public void Refresh()
        {
        }

        public ITabStatus Status
        {
            get { return null; }
        }

        public int TabOrdinal
        {
            // A fixed ordinal that sets where this tab sits among the console's tabs.
            get { return 90; }
        }
    }
}
