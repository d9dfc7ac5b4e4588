/*
 * Declares two void alerts, long and short, each taking one message string.
 */
namespace CommonHybridApp.Helper
{
    public interface IMessageHelper
    {
        void LongAlert(string message);

        void ShortAlert(string message);
    }
}
