/*
 * Supplies a settings tab to the Home Server console through ISettingsExtender. The constructor
 * stores the size and console services, and the TabControl getter builds a SettingsTabUserControl
 * from them the first time it is read, then reuses it. Prepare and Commit pass straight through to
 * that control, so TabControl must have been read before either is called; until then _tabControl
 * is null. The other members return fixed values or resource lookups.
 */
using System;
using System.Xml.Serialization;
using SellaTor.WHSAdmin;
using SellaTor.WHSAdmin.Properties;
using Microsoft.HomeServer.Extensibility;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using SellaTor.WHSAdmin.WHSAddins.Service;
using SellaTor.WHSAdmin.Common;

namespace Microsoft.HomeServer.HomeServerConsoleTab.WHSAdmin
{
    public class HomeServerSettingsExtender : ISettingsExtender
    {
        private IConsoleServices/*!*/ ConsoleServices { get; set; }

        public Int32 Width { get; set; }

        public Int32 Height { get; set; }

        [SuppressMessage("Microsoft.Reliability", "CA2001:AvoidCallingProblematicMethods", MessageId = "System.Reflection.Assembly.Load(System.String,System.Security.Policy.Evidence)")]
        public HomeServerSettingsExtender(Int32 width, Int32 height, IConsoleServices consoleServices)
        {
            this.ConsoleServices = consoleServices;
            this.Width = width;
            this.Height = height;
        }

        [SuppressMessage("Microsoft.Design", "CA1061:DoNotHideBaseClassMethods")]
        public ITabExtender Next
        {
            get
            {
                return null;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        public void Prepare()
        {
            _tabControl.Prepare();
        }

        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "SellaTor.WHSAddinRegistration.ConsoleGUIDs.WHSAdmin")]
        public void Refresh()
        {
        }

        [SuppressMessage("Microsoft.Design", "CA1061:DoNotHideBaseClassMethods")]
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public ITabStatus Status
        {
            get
            {
                return null;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1061:DoNotHideBaseClassMethods")]
        public Int32 TabOrdinal
        {
            get
            {
                // Constant, so every instance reports the same ordinal of 90.
                return 90;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public Boolean Commit()
        {
            // Returns whatever the tab control reports; throws NullReferenceException if
            // TabControl has not yet been read.
            return _tabControl.Commit();
        }

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate")]
        public Boolean GetHelp()
        {
            return false;
        }

        public Guid SettingsGuid
        {
            get
            {
                // Parses the resource string on every read; new Guid throws FormatException if the
                // string is not in a recognised GUID format.
                return new Guid(Resources.AddInGUID);
            }
        }
        /// <summary>
        /// Created lazily by the TabControl getter and null until then.
        /// </summary>
        private SettingsTabUserControl _tabControl;

        public Control TabControl
        {
            [SuppressMessage("Microsoft.Security", "CA2128:SecurityTransparentCodeShouldNotOverrideSecurityTransparentMembers")]
            get
            {
                // Width, Height and ConsoleServices are read only on this first access, so
                // changing Width or Height later does not resize an existing control.
                if (_tabControl == null)
                {
                    _tabControl = new SettingsTabUserControl(this.Width, this.Height, ConsoleServices);
                }
                return _tabControl;
            }
        }

        public Bitmap TabImage
        {
            get
            {
                return Resources.WHSAdmin;
            }
        }

        /// <summary>
        /// Text of the tab.
        /// </summary>
        public string TabText
        {
            get
            {
                return Resources.TabText;
            }
        }
    }
}
