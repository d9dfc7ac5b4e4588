/*
 * Declares one void, parameterless DeleteCache operation for implementing classes to supply.
 */
namespace CommonHybridApp.Helper
{
    public interface ICacheDeleteHelper
    {
        void DeleteCache();
    }
}
