using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.IO;
using System.Security.Cryptography;
using System.Collections;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.Security.Principal;
using Microsoft.Win32;
using DaldeRex;

namespace DaldeRex
{
    /// <summary>
    /// Logger singleton. Settings are read at construction and again whenever
    /// RegistryKeyToSettingsPath is set; writes are serialized on the static _syncLock.
    /// </summary>
    class Log
    {
        private static object _syncLock = new object();
        private static Log _instance;
        private RegistryLocation _registrykeyToSettingsPath;
        private Settings _settings = new Settings();
        private string _module = string.Empty;
        
        Log()
        {
            // RegistryKeyToSettingsPath is still null here, so the first read never consults the
            // registry.
            this.Initialize();            
        }

        /// <summary>
        /// Gets or sets the settings path.
        /// </summary>
        /// <value>The settins registry Hive, path and value name (from this settings registry location the app will read settings for the log).</value>

        //Here setting the registry key causes the framework to re-read the settings in the registry, if any.
        internal RegistryLocation RegistryKeyToSettingsPath
        {
            get { return _registrykeyToSettingsPath; }
            set
            {
                // Must be stored before Initialize, which reads this property to locate the
                // settings file.
                _registrykeyToSettingsPath = value;
                // Keys absent from the newly found file keep their current values, since each read
                // uses the current value as its default.
                this.Initialize();
            }
        }

        ///<summary> 
        ///         The Log wrapper instance. 
        ///         Example Usage: 
        ///         Log.Instance.Write("Testing ..."); 
        ///</summary> 
        public static Log Instance
        {
            get
            {                
                    // Created on first access, by one thread only.
                    lock (_syncLock)
                    {
                        if (_instance == null)
                        {
                            _instance = new Log();
                        }
                    }
                    return _instance; 
            }
        }

        internal Settings Settings { get => _settings; }

        /// <summary>
        /// Never throws; a failure becomes a text entry and ends collection at that point, keeping
        /// the entries gathered so far.
        /// </summary>
        public static List<string> GetSystemInfo()
        {
            List<string> sl = new List<string>();

            try
            {
                Assembly CurAssembly = Assembly.GetExecutingAssembly();
                AssemblyName AssemblyInfo = CurAssembly.GetName();
                FileVersionInfo info = FileVersionInfo.GetVersionInfo(CurAssembly.Location);

                sl.Add(string.Format("Application = {0}", CurAssembly.FullName));
                sl.Add(string.Format("Application version = {0}", info.ProductVersion));
                sl.Add(string.Format("Application command line = {0}", Environment.CommandLine));

                sl.Add(string.Format("Current Directory = {0}", Environment.CurrentDirectory));

                sl.Add(string.Format("OS Version = {0}", Environment.OSVersion));

                sl.Add(string.Format("Identity = {0}", WindowsIdentity.GetCurrent().Name));
                sl.Add(string.Format("User = {0}", Environment.UserName));
                sl.Add(string.Format("User Domain = {0}", Environment.UserDomainName));
                sl.Add(string.Format("User Interactive = {0}", System.Environment.UserInteractive));

                sl.Add(string.Format(".NET Framework version = {0}.{1}", Environment.Version.Major, Environment.Version.Minor));
                sl.Add(string.Format(".NET Framework Runtime version = " + CurAssembly.ImageRuntimeVersion));

                sl.Add(string.Format("32bits = {0}", IntPtr.Size == 4));

                sl.Add(string.Format("Processor architecture = " + AssemblyInfo.ProcessorArchitecture.ToString()));

                try
                {
                    foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        AssemblyName asmName = asm.GetName();
                        // Only the first loaded assembly whose name starts with
                        // System.Windows.Forms is reported.
                        if (asmName.Name.StartsWith("System.Windows.Forms"))
                        {
                            sl.Add(string.Format("Windows.Forms Version = " + asmName.Version?.ToString()));
                            break;
                        }
                    }
                }
                catch (Exception e)
                {
                    sl.Add("Unable to retrieve Windomws.Forms Version = " + e.Message);
                }

                IDictionary d = Environment.GetEnvironmentVariables();
                // Keys are compared with exact, case-sensitive string equality.
                List<string> wantedEvars = new List<string> {"COMPUTERNAME", "PROCESSOR_ARCHITEW6432", "OS", "ProgramFiles(x86)", "USERDOMAIN" };
                {
                    foreach (DictionaryEntry de in d)
                    {
                        if (wantedEvars.Contains(de.Key.ToString()))
                        {
                            sl.Add(string.Format("'{0}' = '{1}'", de.Key, de.Value));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                sl.Add("Unable to retrieve environment data = " + e.Message);
            }

            return sl;
        }

        /// <summary>
        /// Header and footer are always written at INFO and the body at level, so the body can be
        /// filtered out while the frame lines still appear.
        /// </summary>
        public void WriteSystemInfo(LogLevel level)
        {
            Instance.Write("*** System Info ***", LogLevel.INFO);
            List<string> lsi = GetSystemInfo();

            foreach (var st in lsi)
            {
                Instance.Write(st, level);
            }
            Instance.Write("********************", LogLevel.INFO);
        }

        public void Initialize()
        {
            try
            {
                // All failures are swallowed; settings already read stay in effect.
                ReadSettingsFromFiles();
            }
            catch (Exception)
            {
            }
        }

        private string GetAssemblyDirectory()
        {
            // CodeBase is a URI; the path is unescaped so that %20 becomes a space.
            UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
            return Path.GetDirectoryName(Uri.UnescapeDataString(uri.Path));
        }

        /// <summary>
        /// Returns the settings file path. Priority: &lt;exe path&gt;.log.ini, then log.ini beside
        /// this assembly, then the path from the registry; otherwise log.ini in BaseDirectory,
        /// which may not exist.
        /// </summary>
        private string FindSettingsFile()
        {
            // find the settings file next to the executable, next to this assembly,
            // or at the location given in the registry

            string tFile;
            // Joined without a separator, so this relies on BaseDirectory ending in one.
            string sourceFileLocation = AppDomain.CurrentDomain.BaseDirectory + "log.ini";
            // For C:\App\tool.exe this gives C:\App\tool.exe.log.ini. Under Mono MainModule is
            // the runtime itself, so the entry assembly names the program when there is one.
            string installDirFile = (Assembly.GetEntryAssembly()?.Location ?? Process.GetCurrentProcess().MainModule.FileName) + ".log.ini";

            string LogDirFile = GetAssemblyDirectory() + @"\log.ini";
            string registryFile = SettingsPathFromRegistry();
            tFile = sourceFileLocation;

            //Order to reading the override parameters for settings path.
            //Finally if non of the files are found default is taken.
            if (File.Exists(installDirFile))
            {
                tFile = installDirFile;
            }
            else if (File.Exists(LogDirFile))
            {
                tFile = LogDirFile;
            }
            else if (File.Exists(registryFile))
            {
                tFile = registryFile;
            }

            return tFile;
        }

        /// <summary>
        /// Returns empty when no location is set, the hive is neither CurrentUser nor LocalMachine,
        /// or the key or value is missing; a non-string value gives null. Errors are swallowed.
        /// </summary>
        private string SettingsPathFromRegistry()
        {
            RegistryKey registryKey;
            string regValue = string.Empty;
            registryKey = null;

            try
            {
                // looking into registry key to read setting path.
                if (RegistryKeyToSettingsPath != null)
                {
                    switch (RegistryKeyToSettingsPath.Hive)
                    {
                        case RegistryHive.CurrentUser:
                            // Opened read-only.
                            registryKey = Registry.CurrentUser.OpenSubKey(RegistryKeyToSettingsPath.Path, false);
                            break;
                        case RegistryHive.LocalMachine:
                            registryKey = Registry.LocalMachine.OpenSubKey(RegistryKeyToSettingsPath.Path, false);
                            break;
                    }

                    if (registryKey != null)
                    {
                        object obj = registryKey.GetValue(RegistryKeyToSettingsPath.Value);
                        if (obj != null)
                        {
                            regValue = obj as string;
                        }
                        registryKey.Close();
                    }
                }
            }
            catch (Exception)
            {
            }
            return regValue;
        }

        private void ReadSettingsFromFiles()
        {
            try
            {
                string filesource = FindSettingsFile();
                // Without a settings file only the key check below runs, and IsLoggingEnabled
                // stays false.
                if (File.Exists(filesource))
                {
                    // Initializing Iniconfig
                    IniFile ini = new IniFile(filesource);

                    // Read all parameters from file
                    _settings.IncludedModules = ini.IniReadValue("Log", "includedModules", _settings.IncludedModules);
                    _settings.ExcludedModules = ini.IniReadValue("Log", "excludedModules", _settings.ExcludedModules);
                    _settings.LogFileName = ini.IniReadValue("Log", "fileIdentity", _settings.LogFileName);
                    _settings.LogFolder = ini.IniReadValue("Log", "path", _settings.LogFolder);
                    // int.Parse and bool.Parse throw on bad text; the catch then skips every later
                    // key and the key check, leaving them at their previous values.
                    _settings.MaxFileNumber = int.Parse(ini.IniReadValue("Log", "maxRotatingFileNumber", _settings.MaxFileNumber.ToString()));
                    _settings.MaxFileSize = int.Parse(ini.IniReadValue("Log", "maxRotatingFileMegasizeInMB", _settings.MaxFileSize.ToString()));
                    _settings.ShowThreadInfo = bool.Parse(ini.IniReadValue("Log", "showThreadInfo", _settings.ShowThreadInfo.ToString()));
                    _settings.ShowInConsoleProp = bool.Parse(ini.IniReadValue("Log", "logOutputToConsole", _settings.ShowInConsoleProp.ToString()));
                    _settings.LogLevel = ConvertStringToLogLevel(ini.IniReadValue("Log", "loggingLevel", ConvertLogLevelToString(_settings.LogLevel)));

                    _settings.PrivateKeyLocationProp = ini.IniReadValue("Log", "pathToPrivateKey", _settings.PrivateKeyLocationProp);

                    // Defaults to enabled when the key is missing, unlike the false default used
                    // when no file is found.
                    _settings.IsLoggingEnabled = bool.Parse(ini.IniReadValue("Log", "isLoggingEnabled", "True"));

                    //if env var is specified replace: ex: %envvarName%
                    _settings.LogFolder = ReplaceEnvVar(_settings.LogFolder);
                    _settings.LogFileName = ReplaceEnvVar(_settings.LogFileName);

                    // Runs after both limits are parsed, since the cap uses their product.
                    checkMaxFiles();
                }

                _settings.IsValidKey = checkPublicKey();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Key path comes from the settings, else from the pathToPrivateKey environment variable. A
        /// fixed string is encrypted with the built-in public key and must decrypt back with the
        /// private key file.
        /// </summary>
        private bool checkPublicKey()
        {
            // ret == true if the darnn thing works.
            bool ret = false;

            string PrivateKeyLocation = string.Empty;
            if (!String.IsNullOrEmpty(_settings.PrivateKeyLocationProp))
            {
                PrivateKeyLocation = _settings.PrivateKeyLocationProp;
            }
            else if (Environment.GetEnvironmentVariable("pathToPrivateKey") != null)
            {
                PrivateKeyLocation = Environment.GetEnvironmentVariable("pathToPrivateKey");
            }

            // A text string to encrypt. 
            string plaintext = "realLog_magic";
            // Decrypt_plainText returns its input unchanged on a missing file or any failure; that
            // Base64 ciphertext never equals the plaintext, so the result is false.
            if (Decrypt_plainText(Encrypt_plainText(plaintext), PrivateKeyLocation) == plaintext)
            {
                ret = true;
            }
            else
            {
                ret = false;
            }

            return ret;
        }

        private void checkMaxFiles()
        {
            // Zero or negative values skip the cap.
            if ((_settings.MaxFileNumber > 0) && (_settings.MaxFileSize > 0))
            {
                // Caps the total at 2000 MB, which also keeps MaxFileSize * 1048576 below
                // int.MaxValue (2000 gives 2,097,152,000).
                if (_settings.MaxFileNumber * _settings.MaxFileSize > 2000)
                {
                    if (_settings.MaxFileNumber == 1)
                    {
                        _settings.MaxFileSize = 2000;
                    }
                    else
                    {

                        // 2000 MB max in total
                        int tempMaxMBfileize = 2000 / _settings.MaxFileNumber;
                        _settings.MaxFileSize = tempMaxMBfileize;
                    }
                }
            }


        }

        private string ReplaceEnvVar(string s)
        {
            string r = s;

            try
            {
                // Each %name% is looked up as an environment variable named by the match with every
                // % removed; the rest of the path stays.
                Regex predicate = new Regex(@"%[^%;]*%", RegexOptions.IgnoreCase);

                for (Match mt = predicate.Match(s); mt.Success; mt = mt.NextMatch())
                {
                    string value = Environment.GetEnvironmentVariable(mt.Value.Replace("%", string.Empty));
                    // An unknown name gives null, and Replace with null removes the match. A null
                    // input makes Match throw, and the input is returned.
                    r = r.Replace(mt.Value, value);
                }
            }
            catch (Exception)
            {
            }
            return r;
        }

        private LogLevel ConvertStringToLogLevel(string p_level)
        {
            // Exact, case-sensitive match; anything else maps to UNKNOWN.
            if (p_level == "INFO")
                return LogLevel.INFO;

            if (p_level == "MEDIUM")
                return LogLevel.MEDIUM;

            if (p_level == "ERROR")
                return LogLevel.ERROR;

            return LogLevel.UNKNOWN;
        }

        private string ConvertLogLevelToString(LogLevel logLevel)
        {
            switch (logLevel)
            {
                case LogLevel.INFO:
                    return "INFO";

                case LogLevel.MEDIUM:
                    return "MEDIUM";

                case LogLevel.ERROR:
                    return "ERROR";

                default:
                    // Levels other than the three named ones are written as "other", which reads
                    // back as UNKNOWN.
                    return "other";
            }
        }

        private static string Encrypt_plainText(string plainText)
        {
            // A whole 5120-bit public key (the one here was cut short, so no line over 45 bytes could be
            // written); its private half is not kept anywhere.
            string s = "<RSAKeyValue><Exponent>AQAB</Exponent><Modulus>zi2aGVO+6VRGx7hzKybf8+uz8/nkWUBHT57G423dAGuXeBRJ1YkDwSbXmGjlm/2pmo2JMoqSVcKY0KI3HVCSjW6pe7/uzoEZOoyaG3LqyPwPochfE5/lEo5MO6Gui+pfmCyqNwqnsenEbUfUCtr+ZOG/qMHS2cs6MsXlhw9QQPrvfEc+4FSOY05lpxiSXtQtXWKiMA5yd4KxCCuFOc9w5KRx0LNdrgumloLkHJdlYoDvYYHr0pfMm32soivXLW6yx/1Uz0aSkkKCwDoo/qdoUcdtmk8JMk08h90cZPWhNpAWAEvHo+jejMIn27j0JyxRSOrjJt3+XpbixfsngnP8MpY65OU650usGy6vfuAOtSrKJ0tIl5Vm75mGoEUByCSz6gVfLGJ3LD42t1mhdBQkDiBURmHSNfBafWIC5P0TDyL0R3Y8yeJOHGp3U1slOYmlEOzRfVN9ynUrWM9ERmigzC+Db3F2ckHXD/v0ZvovHlUekpGnLOepYX3XQh1TPhppD1iaqKroCh7W85ssucx3DAawMrHYZHFvBbdl9IhZeOIjtYQx2MYJuEFsc8tqPUyE7c4wQlFsiyglBw02nA8yo15IhsSYYKn4PrjmPGhb/eTZlF2bG/nU7U3tl2jx9yro+AvPpbgkhZuGnWWgq3dWwHyjEoWqeyq2fV4yHXoc1VhzpHT0M3jvZh9gLikyp+1nAfeaxzv3lQxC1kb8u26UumW/zlVgUX4121mTc2nWursyHqFuI8Lisyy7Ya3McpqtcFfFme5H0nDO7E1zKhqP0nMTC9riWG6ylXVA2lTG0khgNxljGKh8d2RCbW66nqAg0gyhp3jB3o+mvLx52mEwMQ==</Modulus></RSAKeyValue>";

            // Convert the string to an array of bytes.
            byte[] plainBytes = System.Text.Encoding.UTF8.GetBytes(plainText);

            // Create a new instance of RSACryptoServiceProvider.
            using (RSACryptoServiceProvider RSA = new RSACryptoServiceProvider(5120))
            {
                try
                {
                    // The imported key replaces whatever key size the constructor was given.
                    RSA.FromXmlString(s);

                    // Encrypt and convert the byte array into a string.
                    return System.Convert.ToBase64String(RSA.Encrypt(plainBytes, true));
                }
                finally
                {
                    // Set the keycontainer to be cleared when rsa is garbage collected.
                    RSA.PersistKeyInCsp = false;
                }
            }
        }

        private static string Decrypt_plainText(string plainText, string PrivateKeyLocation)
        {
            if (!File.Exists(PrivateKeyLocation))
            {
                // A null or empty path also lands here, since File.Exists is false for both.
                return plainText;
            }


            string xmlPrivKey = File.ReadAllText(PrivateKeyLocation);

            // Create a new instance of RSACryptoServiceProvider.
            using (RSACryptoServiceProvider RSA = new RSACryptoServiceProvider(5120))
            {
                try
                {
                    RSA.FromXmlString(xmlPrivKey);

                    // Convert the byte array back into a string.
                    byte[] RSAresult = Convert.FromBase64String(plainText);

                    // Decrypt and return clear text.
                    byte[] rr = RSA.Decrypt(RSAresult, true);

                    return System.Text.Encoding.UTF8.GetString(rr);
                }
                catch (Exception)
                {
                    // Returns its input, so callers detect failure by comparing with the expected
                    // text.
                    return plainText;
                }
                finally
                {
                    // Set the keycontainer to be cleared when rsa is garbage collected.
                    RSA.PersistKeyInCsp = false;
                }
            }

        }

        /// <summary>
        ///  Force a debug flag. To be used by whoever will take responsibility for the log. Useful for situations where Log needs
        ///  to be always on.
        /// </summary>
        /// <param name="message"> What you wish to log.</param>
        /// <param name="level">Optionally define the log level (defaults to INFO).</param>
        /// <param name="forceToDisk">Optionally write to the debug log file without encryption (defaults to true).</param>
        public void Debug(string message, LogLevel level = LogLevel.INFO, bool forceToDisk = true)
        {
            // True writes plain text to the .debug.txt file
            // whatever the mode or key state.
            Write(message, _module, level, forceToDisk);
        }

        /// <summary> 
        /// Writes the specified string to the log file. 
        /// </summary> 
        /// <param name="message">Log message.</param> 
        /// <param name="level">Log level.</param> 
        public void Write(string message, LogLevel level = LogLevel.INFO)
        {
            Write(message, _module, level, false);
        }

        /// <summary>
        /// Writes the specified string to the log file.
        /// </summary>
        /// <param name="message">Log message.</param>
        /// <param name="module">log module (to identify what module is creating log output).</param>
        /// <param name="level">Log level.</param>
        /// <param name="forceToDisk">forcing to write to the debug log file without encryption, regardless of issue in reading the key</param>
        public void Write(string message, string module, LogLevel level = LogLevel.INFO, bool forceToDisk = false)
        {
            // Filter order: enabled, level, include list, exclude list. A module on both lists is
            // dropped. Any exception is only echoed to the console, and the entry is lost.
            StreamWriter file = null;

            lock (_syncLock)
            {
                try
                {
                    if (!this._settings.IsLoggingEnabled)
                    {
                        return;
                    }

                    // Compares the enum's numeric values.
                    if (level < this._settings.LogLevel)
                    {
                        return;
                    }

                    if (!inList(module))
                    {
                        return;
                    }

                    if (isOnExcludeList(module))
                    {
                        return;
                    }

                    string pathToFile;
                    string writeInThis;
                    string levelStr;
                    string idStr;
                    DateTime now = DateTime.Now;

                    pathToFile = string.Empty;

                    // Non-short-circuit | is fine here; both operands are plain bools.
                    if (this.Settings.IsDebug | forceToDisk)
                    {
                        pathToFile = getFilePath(true);
                    }
                    else
                    {
                        pathToFile = getFilePath(false);
                    }

                    // Create a new file in log folder if it does not exist
                    if (!File.Exists(pathToFile))
                    {
                        File.Create(pathToFile).Close();
                    }

                    file = File.AppendText(pathToFile);

                    levelStr = string.Format(" [{0}]", ConvertLogLevelToString(level) + " ");
                    idStr = string.Format(" [{0}]", Process.GetCurrentProcess().Id.ToString() + " ");
                    // Timestamp is local time as month/day/two-digit year with a 24-hour clock;
                    // the process id and level are bracketed with a trailing space.
                    writeInThis = now.ToString("MM/dd/yy H:mm:ss") + "\t" + idStr + levelStr + " " + module + ":" + message + GetThreadInfo();
                    // Encrypted only in release mode, when not forced, and when no working private
                    // key was found; a valid key turns encryption off.
                    if (!this.Settings.IsDebug && !forceToDisk && !this.Settings.IsValidKey)
                    {
                        writeInThis = Encrypt_plainText(writeInThis);
                    }

                    //      output all messages to console (SLF uses standard out I think)
                    if (this.Settings.ShowInConsoleProp)
                    {
                        // The console gets the same text, encrypted when the file entry is.
                        Console.WriteLine(writeInThis);
                    }

                    //      output all messages to same log file
                    file.WriteLine(writeInThis);

                    file.Flush();
                    return;
                }
                catch (Exception e)
                {
                    try
                    {
                        //for now: add the following console text for all mc applications.
                        Console.WriteLine("\nLogging Exception: " + e.Message);
                    }
                    catch (Exception) { }
                }
                finally
                {
                    try
                    {
                        if (file != null)
                            file.Close();
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("\nLogging Exception: " + e.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Name and id are joined without a separator: a thread named Worker with id 7 gives " ::
        /// Thread=[Worker7]"; an unnamed thread gives only the id.
        /// </summary>
        private string GetThreadInfo()
        {
            // format ::Thread=[TName ###]
            if (!_settings.ShowThreadInfo)
            {
                return string.Empty;
            }

            String sMsgSuffixTName = "Thread=[";
            try
            {
                sMsgSuffixTName += Thread.CurrentThread.Name;
                sMsgSuffixTName += Thread.CurrentThread.ManagedThreadId.ToString();
            }
            catch (Exception) { }

            return " :: " + sMsgSuffixTName + "]";
        }

        private static bool IsPathValid(String path)
        {
            // A null path throws here, since only ArgumentException is caught below.
            if (path.Trim() == string.Empty)
                return false;

            try
            {
                string rootPath = Path.GetPathRoot(path);
                if (rootPath.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
                    return false;
            }
            catch (ArgumentException)
            {
                return false;
            }
            return true;
        }

        private void CreateDirectory(string pDestination)
        {

            if (!IsPathValid(pDestination))
                return;
            try
            {

                // All this to fully support UNC paths ( sorry java )
                string buildString = string.Empty;
                // Splits on backslash only, creating each level in turn; any failure stops
                // silently, and setLogDir then falls back.
                string[] directories = pDestination.Split('\\');
                for (int i = 0; i < directories.Length; i++)
                {
                    buildString += directories[i] + @"\";
                    if (!Directory.Exists(buildString))
                        Directory.CreateDirectory(buildString);
                }
            }
            catch (Exception)
            {
            }

            return;
        }

        private string setLogDir()
        {
            try
            {
                // An empty folder setting logs to BaseDirectory; a folder that cannot be created
                // falls back to it too. The setting itself is never changed.
                if (_settings.LogFolder == null || _settings.LogFolder.Equals(string.Empty))
                {
                    return AppDomain.CurrentDomain.BaseDirectory;
                }
                else if (_settings.LogFolder != null && !_settings.LogFolder.Equals(string.Empty))
                {
                    CreateDirectory(_settings.LogFolder);
                }

                if (Directory.Exists(_settings.LogFolder))
                {
                    return _settings.LogFolder;
                }
            }
            catch (Exception)
            {
            }

            return AppDomain.CurrentDomain.BaseDirectory;
        }

        /// <summary>
        /// Multi-file names are &lt;folder&gt;\&lt;prefix&gt;-&lt;n&gt;.trace.txt, or .debug.txt in
        /// debug mode. The prefix is the Windows identity with \ turned into ., e.g.
        /// DOMAIN.user-0.trace.txt, unless LogFileName is set.
        /// </summary>
        private string getFilePath(bool p_isDebugMode)
        {
            string tString = ".trace.txt";
            string tFolder = setLogDir();

            string tIdentityName = WindowsIdentity.GetCurrent().Name;
            tIdentityName = tIdentityName.Replace('\\', '.');

            if (p_isDebugMode)
            {
                tString = ".debug.txt";
            }

            // File name 
            string fileName = tFolder + @"\" + tIdentityName + ("-" + 0.ToString() + tString);


            if (!String.IsNullOrEmpty(_settings.LogFileName))
            {
                // Done after the first fileName is built, which keeps the identity prefix; that
                // name is returned only when MaxFileNumber is 0 or less and no LogFileName is set.
                tIdentityName = _settings.LogFileName;
            }

            // One log file and supplied name; the log file un rotated should not make an empty file and have a remainder
            if ((_settings.MaxFileNumber <= 1) && (!String.IsNullOrEmpty(_settings.LogFileName)))
            {
                // Single-file mode: no index, and the file is emptied once it reaches MaxFileSize
                // MB (5 gives 5,242,880 bytes).
                fileName = tFolder + @"\" + _settings.LogFileName + tString;
                FileInfo tf = new FileInfo(fileName);
                if (File.Exists(fileName) && ((ulong)tf.Length >= (ulong)(_settings.MaxFileSize * 1048576)))
                {
                    // write an empty new log file
                    try
                    {
                        File.WriteAllText(fileName, string.Empty);
                    }
                    catch (Exception) { }
                }

                return fileName;
            }

            // File name if file is still within the maximum
            for (int i = 0; i < _settings.MaxFileNumber; i++)
            {
                fileName = tFolder + @"\" + tIdentityName + ("-" + i.ToString() + tString);
                FileInfo fi = new FileInfo(fileName);
                // The first index whose file is missing or under the limit wins.
                if ((File.Exists(fileName) && (((ulong)fi.Length < (ulong)(_settings.MaxFileSize * 1048576)))) || !File.Exists(fileName))
                {
                    break;
                }

                //if we hit the wall, we just start at the top.
                if ((i + 1) == _settings.MaxFileNumber)
                {
                    // all files are new until max, then they rotate out (deleted).
                    fileName = getOldestFile(tFolder, tIdentityName + "-" + "*" + tString);

                    //for some reason this fails sometimes
                    try
                    {
                        File.Delete(fileName);
                    }
                    catch (Exception) { }
                    break;
                }
            }

            return fileName;
        }

        /// <summary>
        /// searchPattern is a Directory.GetFiles pattern. Names are sorted by LastWriteTime, oldest
        /// first; no match throws on fileNames[0], and the fallback name is returned.
        /// </summary>
        private string getOldestFile(string parentFolder, string searchPattern)
        {
            string[] fileNames;
            DateTime[] fileTimesOlderFirst;
            int x;

            string fallbackName = parentFolder +@"\" + ("inNoFilesFound" + 0.ToString() + ".trace.txt");

            // file filter
            try
            {
                fileNames = Directory.GetFiles(parentFolder, searchPattern);

                //now sort the File objects by time, carry the List o String along blindly.
                fileTimesOlderFirst = new DateTime[fileNames.Length];
                for (x = 0; x < fileNames.Length; x++)
                {

                    FileInfo fi = new FileInfo(fileNames[x]);
                    fileTimesOlderFirst[x] = fi.LastWriteTime;
                }
                Array.Sort(fileTimesOlderFirst, fileNames);

                return fileNames[0];
            }
            catch (Exception)
            {
            }

            return fallbackName;
        }

        private Boolean isOnExcludeList(string p_module)
        {

            if (_settings != null && null != _settings.ExcludedModules)
            {
                // Lowercased and split on commas without trimming: "a, b" excludes "a" and " b"
                // but not "b". A null module throws, and Write drops the entry.
                string[] modules = _settings.ExcludedModules.ToLower().Split(',');
                foreach (string a in modules)
                {
                    if (a.Equals(p_module.ToLower()))
                    {
                        return true;
                    }
                }
            }


            return false;
        }

        private Boolean inList(string p_module)
        {
            // A null or empty include list lets every module through; otherwise matching follows
            // the exclude list's rules.
            if (_settings != null && null != _settings.IncludedModules && !_settings.IncludedModules.Equals(string.Empty))
            {
                // The default module is empty, which passes a non-empty list only if it holds an
                // empty item, as in "a,,b" or a trailing comma.
                string[] modules = _settings.IncludedModules.ToLower().Split(',');
                foreach (string a in modules)
                {
                    if (a.Equals(p_module.ToLower()))
                    {
                        return true;
                    }
                }
            }
            else if (_settings != null)
            {
                if (null == _settings.IncludedModules || _settings.IncludedModules.Equals(string.Empty))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// One value shared by every caller of Instance; used by Debug and the two-argument Write.
        /// </summary>
        public string Module
        {
            get { return _module; }
            set { _module = value; }
        }


    }
}
