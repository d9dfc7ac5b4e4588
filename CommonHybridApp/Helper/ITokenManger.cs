/*
 * Declares GetToken, which returns a string, and SetToken, which takes no argument.
 */
namespace CommonHybridApp.Helper
{
    public interface ITokenManger
    {
        string GetToken();

        void SetToken();
    }
}
