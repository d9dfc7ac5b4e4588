/*
 * Declares an awaitable Show that takes a title, a message and a file path.
 */
using System.Threading.Tasks;

namespace CommonHybridApp.Helper
{
    public interface ISnsShareHelper
    {
        Task Show(string title, string message, string filePath);
    }
}
