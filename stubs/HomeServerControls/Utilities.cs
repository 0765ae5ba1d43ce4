// Stand-in for the console SDK's helpers: Microsoft.WindowsServerSolutions.Common.ResourceDictionary and Microsoft.HomeServer.MiscUtils.
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Text;

namespace Microsoft.WindowsServerSolutions.Common
{
    /// <summary>Reads numbers kept as strings in an assembly's "&lt;assembly name&gt;.Properties.MyResources".</summary>
    public static class ResourceDictionary
    {
        private static string GetString(string name, Assembly assembly)
        {
            return new ResourceManager(assembly.GetName().Name + ".Properties.MyResources", assembly).GetString(name, CultureInfo.InvariantCulture);
        }

        /// <summary>A hexadecimal value, e.g. an ARGB colour "FF0B1B42".</summary>
        public static int HexResource(string name, Assembly assembly)
        {
            return int.Parse(GetString(name, assembly), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        }

        public static int IntResource(string name, Assembly assembly)
        {
            return int.Parse(GetString(name, assembly), CultureInfo.InvariantCulture);
        }
    }
}

namespace Microsoft.HomeServer
{
    public static class MiscUtils
    {
        /// <summary>Removes the '&amp;' mnemonic markers; "&amp;&amp;" stays one '&amp;'.</summary>
        public static string StripMnemonicChar(string text)
        {
            StringBuilder result = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '&')
                {
                    i++;
                }
                if (i < text.Length)
                {
                    result.Append(text[i]);
                }
            }
            return result.ToString();
        }
    }
}
