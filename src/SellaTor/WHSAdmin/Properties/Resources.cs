using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using SellaTor.WHSAdmin.Common;

namespace SellaTor.WHSAdmin.Properties
{
    /// <summary>
    /// The add-in's folders and its user settings, beside the strongly typed resources of
    /// Resources.Designer.cs.
    /// </summary>
    internal partial class Resources
    {
        /// <summary>
        /// The add-in's folder in the user's application data (on Mono that follows
        /// XDG_CONFIG_HOME); created when it is missing.
        /// </summary>
        internal static string SettingsFolder
        {
            get
            {
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "WHSAdmin");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        /// <summary>The folder whose .url and .lnk files become the custom toolbar buttons.</summary>
        internal static string CustomLinksFolder
        {
            get { return Path.Combine(SettingsFolder, "CustomLinks"); }
        }

        private static string SettingsFile
        {
            get { return Path.Combine(SettingsFolder, "Settings.xml"); }
        }

        /// <summary>
        /// The resource key for a name: every character that can't stand in an identifier becomes
        /// '_', so "caption_cmd.exe" gives "caption_cmd_exe".
        /// </summary>
        internal static string MakeValidResourceIdentifier(string name)
        {
            return Regex.Replace(name, @"[^\w]", "_");
        }

        /// <summary>
        /// Reads the saved settings. Where there are none, or they can't be read, the defaults are
        /// saved and returned, so the UpdateCertID made for them stays the same from then on.
        /// </summary>
        internal static UserSettings ReadSettings()
        {
            try
            {
                using (FileStream stream = File.OpenRead(SettingsFile))
                {
                    return (UserSettings)new XmlSerializer(typeof(UserSettings)).Deserialize(stream);
                }
            }
            catch (Exception)
            {
                UserSettings settings = UserSettings.DefaultSettings;
                SaveSettings(settings);
                return settings;
            }
        }

        internal static void SaveSettings(UserSettings settings)
        {
            using (FileStream stream = File.Create(SettingsFile))
            {
                new XmlSerializer(typeof(UserSettings)).Serialize(stream, settings);
            }
        }
    }
}
