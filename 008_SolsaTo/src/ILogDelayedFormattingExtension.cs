/*
 * Adds log4net ILog extension methods that take the message as a delegate and check the level flag
 * before calling it, so the text is built only when that level is enabled.
 */
using System;

namespace SolsaTo
{
    public static class ILogDelayedFormattingExtension
    {
        public static void DebugDF(this log4net.ILog log, Func<string> fnText)
        {

            // When the level is disabled, fnText is never called, so its side effects and
            // exceptions never happen.
            if (log.IsDebugEnabled)
            {
                log.Debug(fnText());
            }
        }

        public static void InfoDF(this log4net.ILog log, Func<string> fnText)
        {
            if (log.IsInfoEnabled)
            {
                log.Info(fnText());
            }
        }

        public static void WarnDF(this log4net.ILog log, Func<string> fnText)
        {
            if (log.IsWarnEnabled)
            {
                log.Warn(fnText());
            }
        }

        public static void ErrorDF(this log4net.ILog log, Func<string> fnText)
        {
            if (log.IsErrorEnabled)
            {
                log.Error(fnText());
            }
        }
    }
}
