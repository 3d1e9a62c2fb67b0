/*
 * Holds a company name and license key with defaults, which SetConfigFromIni can overwrite from a
 * settings file read from the current working directory.
 */
using System;
using System.IO;

namespace DocumentMergeSplitExtractRemove
{
    public class ConfigFile
    {
        public string Company { get; set; }
        public string LicenseKey { get; set; }

        public ConfigFile()
        {
            this.Company = "Demo Company";
            this.LicenseKey = "";
        }

        public static void SetConfigFromIni(ConfigFile configFile)
        {
            // If the file is absent, the defaults from the constructor stay in place.
            if (!File.Exists("pdfeditdemo.ini"))
            {
                return;
            }

            string[] iniContents = File.ReadAllLines("pdfeditdemo.ini");

            // Prefix matching is case-sensitive, and a later matching line overwrites an earlier
            // one.
            foreach (string line in iniContents)
            {
                if (line.StartsWith("COMPANY="))
                {
                    configFile.Company = line.Replace("COMPANY=", "");
                }
                if (line.StartsWith("LICENSE_KEY="))
                {
                    configFile.LicenseKey = line.Replace("LICENSE_KEY=", "");
                }
            }
        }
    }
}
