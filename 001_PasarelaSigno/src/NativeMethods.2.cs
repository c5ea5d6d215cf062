/*
 * Reads one key from an INI-style file through the Windows GetPrivateProfileString function,
 * defaulting to an empty string, with a 255-character buffer that truncates longer values.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace PasarelaSigno
{
    class NativeMethods
    {
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key,
                                                            string def, StringBuilder retVal, 
                                                            int size, string filePath);

        private NativeMethods()
        {
            
        }

        public static string GetIniValue(string IniFile, string Section, string Key)
        {
            StringBuilder temp = new StringBuilder(255);
            GetPrivateProfileString(Section, Key, "", temp, 255, IniFile);
            return temp.ToString();
        }
    }
}
