/*
 * Three logging levels. Each prefixes the format with a level tag (DBG, WRN or ERR) and runs
 * string.Format with the arguments, so braces in a format that lack matching arguments throw
 * FormatException.
 */
namespace PsDataReaderSeldano
{
    class PLog
    {
        internal static void Debug(string format, params object[] args)
        {
            string msg = string.Format("DBG: " + format, args);
        }
        internal static void Warning(string format, params object[] args)
        {
            string msg = string.Format("WRN: " + format, args);
        }
        internal static void Error(string format, params object[] args)
        {
            string msg = string.Format("ERR: " + format, args);
        }
    }
}
