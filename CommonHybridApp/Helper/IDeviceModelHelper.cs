/*
 * Declares one parameterless GetModel method that returns a string for implementers.
 */
namespace CommonHybridApp.Helper
{
    public interface IDeviceModelHelper
    {
        string GetModel();
    }
}
