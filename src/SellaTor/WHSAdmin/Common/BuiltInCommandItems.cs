/*
 * Holds the fixed set of fourteen command items in a single shared instance. The private
 * constructor creates each CommandItem from a shell folder ID, a file path or a command name,
 * paired with a hard-coded GUID, and stores it in a dictionary keyed by the item's ID. Lookup by
 * ID, Contains and enumeration all read that dictionary through Instance. The indexer and
 * enumerator hand out the result of Clone rather than the stored items. Building the instance also
 * writes a LaunchDesktop.scf file into the settings folder.
 */
using System;
using System.Collections.Generic;
using SellaTor.WHSAddIns.Common;
using System.Security.Permissions;
using SellaTor.WHSAdmin.Properties;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using System.Management;

namespace SellaTor.WHSAdmin.Common
{
    /// <summary>
    /// This class holds all built-in command items
    /// </summary>
    internal sealed class BuiltInCommandItems : IEnumerable<CommandItem>
    {
        /// <summary>
        /// Filled once by the constructor and not changed afterwards; the instance field
        /// initializer runs before the constructor body, so the dictionary exists when the Adds
        /// run.
        /// </summary>
        Dictionary<Guid, CommandItem> _builtInCommandItems = new Dictionary<Guid, CommandItem>();

        /// <summary>
        /// Private Singleton constructor
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", MessageId = "SellaTor.WHSAdmin.Common.CommandItem.#ctor(System.String,System.Guid)")]
        private BuiltInCommandItems()
        {
            // Dictionary.Add throws ArgumentException on a repeated key, so every ID here must be
            // distinct. An exception anywhere in this constructor surfaces as a
            // TypeInitializationException on first use of the class, because the constructor runs
            // from the static Instance initializer.
            CommandItem controlsCommand = new CommandItem(CSIDL.CSIDLValues.CSIDL_CONTROLS, new Guid("{D4C06D61-63E6-4a1e-A4DB-DEB06C145984}"));
            _builtInCommandItems.Add(controlsCommand.ID, controlsCommand);

            CommandItem printersCommand = new CommandItem(CSIDL.CSIDLValues.CSIDL_PRINTERS, new Guid("{24FE1E4B-F822-43a5-96D5-052887D0C38D}"));
            _builtInCommandItems.Add(printersCommand.ID, printersCommand);

            CommandItem adminToolsCommand = new CommandItem(CSIDL.CSIDLValues.CSIDL_COMMON_ADMINTOOLS, new Guid("{0A0922C5-BD6C-4634-BFF1-646DA28E149E}"));
            _builtInCommandItems.Add(adminToolsCommand.ID, adminToolsCommand);

            CommandItem startMenuCommand = new CommandItem(CSIDL.CSIDLValues.CSIDL_COMMON_STARTMENU, new Guid("{FAFF2E6C-2351-4f9e-BB4A-EA031259A194}"));
            _builtInCommandItems.Add(startMenuCommand.ID, startMenuCommand);

            CommandItem computerCommand = new CommandItem(CSIDL.CSIDLValues.CSIDL_DRIVES, new Guid("{C30FB61F-0651-4f92-9D88-8AC5F47068A6}"));
            _builtInCommandItems.Add(computerCommand.ID, computerCommand);

            CommandItem recycleBinCommand = new CommandItem(CSIDL.CSIDLValues.CSIDL_BITBUCKET, new Guid("{14BB8091-F3AB-4f92-89E4-A646B5225732}"));
            _builtInCommandItems.Add(recycleBinCommand.ID, recycleBinCommand);

            CommandItem networkCommand = new CommandItem(CSIDL.CSIDLValues.CSIDL_NETWORK, new Guid("{6DB7F15D-22D4-470f-88B1-377AF55D99E1}"));
            _builtInCommandItems.Add(networkCommand.ID, networkCommand);

            CommandItem connectionsCommand = new CommandItem(CSIDL.CSIDLValues.CSIDL_CONNECTIONS, new Guid("{389754E0-86A7-44ff-A322-B936728FBCDB}"));
            _builtInCommandItems.Add(connectionsCommand.ID, connectionsCommand);

            String launchDesktopFile = System.IO.Path.Combine(Resources.SettingsFolder, "LaunchDesktop.scf");
            // WriteAllText creates or overwrites the file each time the singleton is built. The
            // settings folder must already exist, or DirectoryNotFoundException is thrown during
            // type initialization.
            File.WriteAllText(launchDesktopFile, "[Shell]\r\nCommand=2\r\nIconFile=explorer.exe,3\r\n[Taskbar]\r\nCommand=ToggleDesktop");
            CommandItem desktopCommand = new CommandItem(launchDesktopFile, new Guid("{D0275364-1C98-4064-8384-32BDB0129779}"));
            _builtInCommandItems.Add(desktopCommand.ID, desktopCommand);

            CommandItem desktopViewCommand = new CommandItem("shell:::{13E7F612-F261-4391-BEA2-39DF4F3FA311}", new Guid("{7824F393-EA39-41b2-94E6-046ED6035B99}"));
            _builtInCommandItems.Add(desktopViewCommand.ID, desktopViewCommand);

            CommandItem cmdCommand = new CommandItem("cmd.exe", new Guid("{1BCB127F-5F6A-4067-A9E6-986AE5BE53CC}"));
            _builtInCommandItems.Add(cmdCommand.ID, cmdCommand);

            CommandItem psCommand = new CommandItem("powershell.exe", new Guid("{570DE0F1-BF05-47de-B785-B0990F88BBDF}"));
            _builtInCommandItems.Add(psCommand.ID, psCommand);

            CommandItem tmCommand = new CommandItem("taskmgr.exe", new Guid("{E0A9525D-4CF1-4d1e-9A9D-E86536A30493}"));
            _builtInCommandItems.Add(tmCommand.ID, tmCommand);

            CommandItem regCommand = new CommandItem("regedit.exe", new Guid("{283F24F4-2899-44bb-91F6-C296DA753B73}"));
            _builtInCommandItems.Add(regCommand.ID, regCommand);
        }

        /// <summary>
        /// A singleton instance
        /// </summary>
        public static readonly BuiltInCommandItems Instance = new BuiltInCommandItems();

        #region IEnumerable<CommandItem> Members
        /// <summary>
        /// This indexer gets built-in command items by ID
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public CommandItem this[Guid ID]
        {
            get
            {
                // Throws KeyNotFoundException for an ID that is not in the set; call Contains
                // first when the ID may come from elsewhere.
                return (CommandItem)Instance._builtInCommandItems[ID].Clone();
            }
        }
        /// <summary>
        /// This method checks if the passed ID refers to a built-in commanditem
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public Boolean Contains(Guid ID)
        {
            // Checks membership only; unlike the indexer, it makes no clone and does not throw for
            // a missing ID.
            return Instance._builtInCommandItems.ContainsKey(ID);
        }
        #endregion

        #region IEnumerable<CommandItem> Members

        public IEnumerator<CommandItem> GetEnumerator()
        {
            foreach (CommandItem cmd in Instance._builtInCommandItems.Values)
            {
                // Each clone is made lazily, as the caller advances the enumerator.
                yield return (CommandItem)cmd.Clone();
            }
        }
        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion
    }
}
