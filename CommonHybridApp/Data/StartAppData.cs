/*
 * Declares a class whose parameterless constructor and CheckAutoLoginUser method both have empty
 * bodies.
 */
using CommonHybridApp.Model;
using CommonHybridApp.Vars;
using Newtonsoft.Json.Linq;

namespace CommonHybridApp.Data
{
    public class StartAppData
    {
        public StartAppData()
        {
        }

        public void CheckAutoLoginUser()
        {
        }
    }
}
