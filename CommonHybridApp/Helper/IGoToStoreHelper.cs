/*
 * Declares one void, parameterless LauncherStore operation for implementing classes to supply.
 */
namespace CommonHybridApp.Helper
{
    public interface IGoToStoreHelper
    {
        void LauncherStore();
    }
}
