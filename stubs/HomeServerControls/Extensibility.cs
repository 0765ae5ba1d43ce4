// Stand-in for the Windows Home Server Console SDK's extension interfaces (Microsoft.HomeServer.Extensibility):
// the console creates the add-in's extenders with (width, height, IConsoleServices) and calls these members.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.HomeServer.Extensibility
{
    /// <summary>What the console reads of every extender: the control it shows and the tab's caption and icon.</summary>
    public interface ITabExtender
    {
        Control TabControl { get; }
        string TabText { get; }
        Bitmap TabImage { get; }
        Guid SettingsGuid { get; }
        void Prepare();
    }

    /// <summary>An extender shown as a tab of the console's main window.</summary>
    public interface IConsoleTab : ITabExtender
    {
    }

    /// <summary>An extender shown as a page of the console's settings dialog; Commit is called on OK.</summary>
    public interface ISettingsExtender : ITabExtender
    {
        bool Commit();
    }

    /// <summary>A tab's status, which this console stand-in does not show.</summary>
    public interface ITabStatus
    {
    }

    /// <summary>The console's services handed to every extender.</summary>
    public interface IConsoleServices
    {
        /// <summary>Opens the settings dialog at the page whose SettingsGuid is settingsGuid.</summary>
        void OpenSettings(Guid settingsGuid);
    }
}
