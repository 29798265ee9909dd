/*
 * Logging contract: informational and error messages, each a format string plus arguments.
 */
namespace JalveTia
{
    public interface IDeployLog
    {
        void Info(string format, params object[] obj);
        void Error(string format, params object[] obj);
    }
}
