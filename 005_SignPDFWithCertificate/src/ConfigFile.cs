/*
 * Holds a company name and license key, defaulting to a demo company and an empty key, and
 * overwrites them from "pdfeditdemo.ini" when that file exists in the current working directory.
 */
using System.IO;

namespace SignPDFWithCertificate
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
            if (File.Exists("pdfeditdemo.ini"))
            {
                string[] iniLines = File.ReadAllLines("pdfeditdemo.ini");

                // Each matching line overwrites its field, so the last COMPANY= or LICENSE_KEY=
                // line in the file wins.
                foreach(var line in iniLines)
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
}
