using System;
using System.IO;

namespace CreateInvoice
{
    public class ConfigFile
    {
        public string Company { get; set; } 
        public string LicenseKey { get; set; }

        /// <summary>
        /// Initialize the ConfigFile with default data
        /// </summary>
        public ConfigFile()
        {
            Company = "Demo Company";
            LicenseKey = "";
        }

        public static void SetConfigFromIni(ConfigFile configFile)
        {
            // Without the ini file the constructor defaults stay in place.
            if (!File.Exists("pdfeditdemo.ini")) return;

            // Keys are matched case-sensitively at the line start, and a later line for the same
            // key overwrites an earlier one.
            foreach (var line in File.ReadAllLines("pdfeditdemo.ini"))
            {
                // the file is expected to contain two lines 
                // like these which specify the company 
                // and license key
                //
                // COMPANY=My Great Company Here
                // LICENSE_KEY=<your-license-key>

                if (line.StartsWith("COMPANY="))
                {
                    // Replace removes every occurrence of the prefix, not only the leading one, so
                    // a value containing "COMPANY=" loses that text too.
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
