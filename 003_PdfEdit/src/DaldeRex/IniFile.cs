/*
 * Reads and writes single INI values through the Windows profile-string functions in kernel32,
 * always against the file path given to the constructor.
 */
using System.Runtime.InteropServices;
using System.Text;
using DaldeRex;

namespace DaldeRex
{
    class IniFile
    {
        public string _Path;

        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string Section, string Key, string Value, string FilePath);
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string Section, string Key, string Default, StringBuilder RetVal, int Size, string FilePath);

        public IniFile(string path)
        {
            _Path = path;
        }

        public void IniWriteValue(string Section, string Key, string Value)
        {
            WritePrivateProfileString(Section, Key, Value, this._Path);
        }

        public string IniReadValue(string Section, string Key, string defaultValue = "")
        {
            StringBuilder temp = new StringBuilder(1024);
            // An empty API default makes a missing key and an empty value both return 0, so either
            // case yields defaultValue; longer values are cut at 1023 characters.
            int i = GetPrivateProfileString(Section, Key, string.Empty, temp, 1024, this._Path);
            if (i > 0)
            {
                return temp.ToString();
            }
            else
            {
                return defaultValue;
            }
        }

    }

}
