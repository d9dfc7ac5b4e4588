/*
 * An empty class with only a parameterless constructor and no other members.
 */
namespace CommonHybridApp.Helper
{
    public class EmptyClass
    {
        public EmptyClass()
        {
        }
    }
}
