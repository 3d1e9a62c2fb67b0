namespace DaldeRex
{
    /// <summary>
    /// Logging levels from least to most severe; Write drops a message below the configured level.
    /// </summary>
    public enum LogLevel
    {
        INFO,
        MEDIUM,
        ERROR,
        UNKNOWN,
    }
}
