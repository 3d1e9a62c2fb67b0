using Microsoft.Win32;

namespace DaldeRex
{
    /// <summary>
    /// Hive, key path and value name of a registry value holding the settings file path. Log
    /// only opens CurrentUser and LocalMachine; any other hive gives no path.
    /// </summary>
    class RegistryLocation
    {
        RegistryHive _hive;
        string _path;
        string _value;

        internal RegistryLocation(Microsoft.Win32.RegistryHive hive, string path, string value)
        {
            Hive = hive;
            Path = path;
            Value = value;
        }

        public Microsoft.Win32.RegistryHive Hive
        {
            get { return _hive; }
            set { _hive = value; }
        }

        public string Path
        {
            get { return _path; }
            set { _path = value; }
        }

        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }
    }


}
