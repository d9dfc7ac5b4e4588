/*
 * Declares one void, parameterless CloseApp operation for implementing classes to supply.
 */
namespace CommonHybridApp.Helper
{
    public interface IAppCloseHelper
    {
        void CloseApp();
    }
}
