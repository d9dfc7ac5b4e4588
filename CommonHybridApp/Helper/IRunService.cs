/*
 * Declares an internal interface with one parameterless SetActivity method that returns bool.
 */
namespace CommonHybridApp.Helper
{
    interface IRunService
    {
        bool SetActivity();
    }
}
