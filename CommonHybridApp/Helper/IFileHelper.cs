/*
 * Declares one method that maps a given filename to a string path.
 */
namespace CommonHybridApp.Helper
{
    public interface IFileHelper
    {
        string GetLocalFilePath(string filename);
    }
}
