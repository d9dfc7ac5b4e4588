/*
 * Declares two void, parameterless operations, Resume and Pause, for implementers to supply.
 */
namespace CommonHybridApp.Helper
{
    public interface ICustomWebviewRenderer
    {
        void Resume();
        void Pause();
    }
}
