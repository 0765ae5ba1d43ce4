using System.Windows.Forms;
using Shell32;
using SellaTor.WHSAddIns.Common;

namespace SellaTor.WHSAddIns.Controls
{
    /// <summary>
    /// A WebBrowser that can also show a shell special folder, and keeps the shell folder it was
    /// last sent to.
    /// </summary>
    internal class WebBrowserExt : WebBrowser
    {
        /// <summary>The shell folder of the last Navigate2CSIDL, or null.</summary>
        public Folder Folder { get; private set; }

        /// <summary>
        /// Resolves the special folder through the shell and navigates to its path.
        /// </summary>
        public void Navigate2CSIDL(CSIDL.CSIDLValues csidl)
        {
            this.Folder = new Shell().NameSpace(csidl);
            this.Navigate(this.Folder.Self.Path);
        }
    }
}
