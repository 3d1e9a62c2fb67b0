using DaldeRex;

namespace DaldeRex
{
    /// <summary>
    /// Defaults hold until Log reads an INI file: INFO level, one file of 5 MB, release mode.
    /// Only the keys found in the file replace them.
    /// </summary>
    class Settings
    {
        private LogLevel _logAtLoggingLevel = LogLevel.INFO;
        private int _maxFileNumber = 1;
        private int _maxFileMegaByteSize = 5;
        private bool _isrelease = true;
        private bool _isValidKey;
        private string _logfolder = string.Empty;
        private string _includedModules = string.Empty;

        private bool _showinconsoleprop;
        private bool _logthreadinfo = false;
        private string _excludedModules;
        private string _logFileName = string.Empty;
        private string _privateKeyLocationProp;
        private bool _isLoggingEnabled;

        public Settings()
        {
        }

        public bool ShowThreadInfo
        {
            get { return _logthreadinfo; }
            set { _logthreadinfo = value; }
        }
        public string ExcludedModules
        {
            get { return _excludedModules; }
            set { _excludedModules = value; }
        }
        public string IncludedModules
        {
            get { return _includedModules; }
            set { _includedModules = value; }
        }
        public string LogFileName
        {
            get { return _logFileName; }
            set { _logFileName = value; }
        }
        public string LogFolder
        {
            get { return _logfolder; }
            set { _logfolder = value; }
        }
        public bool ShowInConsoleProp
        {
            get { return _showinconsoleprop; }
            set { _showinconsoleprop = value; }
        }
        /// <summary>
        /// True when the private key decrypts a test value; Log then writes entries as plain
        /// text.
        /// </summary>
        public bool IsValidKey
        {
            get { return _isValidKey; }
            set { _isValidKey = value; }
        }
        /// <summary>
        /// Stored inverted; false by default.
        /// </summary>
        public bool IsDebug
        {
            get { return !_isrelease; }
            set { _isrelease = !value; }
        }
        public int MaxFileNumber
        {
            get { return _maxFileNumber; }
            set { _maxFileNumber = value; }
        }
        /// <summary>
        /// In megabytes. Log caps MaxFileNumber * MaxFileSize at 2000 when both are positive.
        /// </summary>
        public int MaxFileSize
        {
            get { return _maxFileMegaByteSize; }
            set { _maxFileMegaByteSize = value; }
        }
        public LogLevel LogLevel
        {
            get { return _logAtLoggingLevel; }
            set { _logAtLoggingLevel = value; }
        }
        public string PrivateKeyLocationProp
        {
            get { return _privateKeyLocationProp; }
            set { _privateKeyLocationProp = value; }
        }
        /// <summary>
        /// False until a settings file is found, so without one nothing is logged.
        /// </summary>
        public bool IsLoggingEnabled
        {
            get { return _isLoggingEnabled; }
            internal set { _isLoggingEnabled = value; }
        }
    }
    
}
