/*
 * Log severities, ordered from Trace (0) up to Fatal (6).
 */
namespace QualaTix.Models
{
    public enum LogLevel
    {
        Trace,
        Debug,
        Normal,
        Info,
        Warning,
        Error,
        Fatal
    }
}
