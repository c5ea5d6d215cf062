/*
 * Reads a single value from an INI file through the Windows profile-string API and returns it as a
 * .NET string.
 */
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace PasarelaSigno
{
    internal class NativeMethods
    {
        #region NativeMethods

        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(
           string section,
           string key,
           string def,
           StringBuilder retVal,
           int size,
           string filePath);
        #endregion

        private NativeMethods(){}
        public static string GetIniValue(string iniFile, string section, string key)
        {
            var retVal = new StringBuilder(255);
            // A missing file, section or key yields the empty default; longer values are cut to
            // fit the 255-character buffer, which also holds the terminating null.
            GetPrivateProfileString(section, key, "", retVal, 255, iniFile);
            return retVal.ToString();
        }
    }
}
