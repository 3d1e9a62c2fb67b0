using System;
using System.IO;
using DaldeRex;
using Microsoft.Win32;
using Xunit;

namespace PdfEdit.Tests
{
    /// <summary>
    /// DaldeRex logging: Log reads log.ini (found here through its registry location) with
    /// IniFile, which goes to the kernel32 stand-in in stubs/win32.
    /// </summary>
    public class LoggingTests
    {
        [Fact]
        public void LogIniTurnsLoggingOnWithLevelModuleAndRotation()
        {
            string dir = Path.Combine(Path.GetTempPath(), "pdfedit-log-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string iniPath = Path.Combine(dir, "log.ini");
            const string key = @"Software\PdfEdit.Tests";
            Log log = Log.Instance;
            try
            {
                using (RegistryKey k = Registry.CurrentUser.CreateSubKey(key))
                    k.SetValue("logIni", iniPath);
                // The location names a log.ini that does not exist yet: logging stays off.
                log.RegistryKeyToSettingsPath = new RegistryLocation(RegistryHive.CurrentUser, key, "logIni");
                log.Write("no ini", "m", LogLevel.ERROR, true);
                Assert.False(log.Settings.IsLoggingEnabled);
                Assert.Empty(Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.debug.txt"));

                IniFile ini = new IniFile(iniPath);
                ini.IniWriteValue("Log", "loggingLevel", "MEDIUM");
                ini.IniWriteValue("Log", "excludedModules", "secret");
                // The folder is given through an environment variable and a subfolder.
                Environment.SetEnvironmentVariable("PDFEDIT_LOG_TEMP", Path.GetDirectoryName(dir));
                ini.IniWriteValue("Log", "path", "%PDFEDIT_LOG_TEMP%" + Path.DirectorySeparatorChar + Path.GetFileName(dir));
                ini.IniWriteValue("Log", "fileIdentity", "test");
                ini.IniWriteValue("Log", "maxRotatingFileNumber", "2");
                ini.IniWriteValue("Log", "maxRotatingFileMegasizeInMB", "1");
                // Setting the location again re-reads the settings.
                log.RegistryKeyToSettingsPath = log.RegistryKeyToSettingsPath;
                // forceToDisk writes plain text to the .debug.txt file (release entries are encrypted).
                log.Write("below level", "m", LogLevel.INFO, true);
                log.Write("at level", "m", LogLevel.MEDIUM, true);
                log.Write("above level", "m", LogLevel.ERROR, true);
                log.Write("excluded module", "Secret", LogLevel.ERROR, true);
                string first = Path.Combine(dir, "test-0.debug.txt");
                string text = File.ReadAllText(first);
                Assert.Contains("[MEDIUM ] m:at level", text);
                Assert.Contains("[ERROR ] m:above level", text);
                Assert.DoesNotContain("below level", text);
                Assert.DoesNotContain("excluded module", text);

                // Both files full: the older one is deleted and written anew.
                string second = Path.Combine(dir, "test-1.debug.txt");
                File.AppendAllText(first, new string('x', 1048576));
                File.WriteAllText(second, new string('x', 1048576));
                File.SetLastWriteTime(first, DateTime.Now.AddHours(-1));
                log.Write("rotated", "m", LogLevel.ERROR, true);
                Assert.EndsWith("m:rotated" + Environment.NewLine, File.ReadAllText(first));
                Assert.Equal(1048576, new FileInfo(second).Length);
            }
            finally
            {
                // Leaves the shared logger off for the other tests.
                new IniFile(iniPath).IniWriteValue("Log", "isLoggingEnabled", "False");
                log.RegistryKeyToSettingsPath = log.RegistryKeyToSettingsPath;
                Registry.CurrentUser.DeleteSubKeyTree(key, false);
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void IniFileReadsBackWhatItWrote()
        {
            string path = Path.Combine(Path.GetTempPath(), "pdfedit-" + Guid.NewGuid().ToString("N") + ".ini");
            try
            {
                IniFile ini = new IniFile(path);
                ini.IniWriteValue("Log", "path", "first");
                ini.IniWriteValue("Other", "path", "other");
                ini.IniWriteValue("Log", "path", "second");
                Assert.Equal("second", ini.IniReadValue("Log", "path"));
                Assert.Equal("other", ini.IniReadValue("Other", "path"));
                Assert.Equal("fallback", ini.IniReadValue("Log", "missing", "fallback"));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
