/*
 * Exposes the Windows kernel32 INI-file functions for reading and writing values under a section
 * and key in a named file, plus an integer writer built on the string writer.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace IniFileLib
{
    class IniFile
    {      
        // externel API - Windows kernel api      
        [DllImport("kernel32.dll")]     
        public static extern uint GetPrivateProfileString(           
            string lpAppName,
            string lpKeyName,
            string lpDefault,
            StringBuilder lpReturnedstring,
            int nSize,
            string lpFileName);

        [DllImport("kernel32.dll")]
        public static extern uint WritePrivateProfileString(
            string lpAppName,
            string lpKeyName,
            string lpstring,
            string lpFileName);

        /// <summary>
        /// Returns the key's value read as an integer, or nDefault when the key is absent.
        /// </summary>
        [DllImport("KERNEL32.DLL")]
        public static extern uint GetPrivateProfileInt(
                string lpAppName,
                string lpKeyName, 
                int nDefault,
                string lpFileName);


        public static uint WritePrivateProfileInt(
            string lpAppName, 
            string lpKeyName, 
            int inData, 
            string lpFileName)
        {
            // Stores the integer as its ToString text, so 42 is written as "42", which
            // GetPrivateProfileInt can read back.
            return WritePrivateProfileString(lpAppName, lpKeyName, inData.ToString(), lpFileName);
        }
    }

}
