/*
 * GetToken starts a thread whose body is empty and returns an empty string at once; SetToken has
 * no body.
 */
using CommonHybridApp.Helper;

namespace CommonHybridApp.Droid.Helper
{
    class TokenManger_Android : ITokenManger
    {
        public string GetToken()
        {
            new System.Threading.Thread(new System.Threading.ThreadStart(delegate ()
            {
            })).Start();

            return "";
        }

        public void SetToken()
        {
        }
    }
}
