/*
 * Holds per-user settings that serialize under an XML Settings root, plus a factory for defaults
 * that marks every built-in command item visible.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using SellaTor.WHSAddIns.Common;

namespace SellaTor.WHSAdmin.Common {
	public class BuiltInCommandItemSetting {
		public System.Guid ID { get; set; }
		public bool Visible { get; set; }
	}

	[Serializable]
	[XmlRoot("Settings")]
	public class UserSettings {
		internal UserSettings() {
			// New instances start at version 3 with an empty, non-null command list.
			Version = 3;
			BuiltInCommandItemSettings = new List<BuiltInCommandItemSetting>();
		}
	
		public int Version { get; set; }
		public bool UpdateNotification { get; set; }
		public Guid UpdateCertID { get; set; }
		public List<BuiltInCommandItemSetting> BuiltInCommandItemSettings { get; set; }

		/// <summary>
		/// Builds a new object on each read, so every call also gets a fresh random UpdateCertID.
		/// </summary>
		public static UserSettings DefaultSettings {
			get {
				UserSettings us = new UserSettings();
				us.BuiltInCommandItemSettings = DefaultBuiltInCommandItemSettings;
				us.UpdateCertID = System.Guid.NewGuid();
				us.UpdateNotification = true;
				return us;
			}
		}

		private static List<BuiltInCommandItemSetting> DefaultBuiltInCommandItemSettings {
			get {
				List<BuiltInCommandItemSetting> settings = new List<BuiltInCommandItemSetting>();
				// Adds one entry per built-in command item, in the order the collection yields
				// them.
				foreach (CommandItem item in BuiltInCommandItems.Instance) {
					BuiltInCommandItemSetting setting = new BuiltInCommandItemSetting();
					setting.ID = item.ID;
					setting.Visible = true;
					settings.Add(setting);
				}
				return settings;
			}
		}
	}
}
