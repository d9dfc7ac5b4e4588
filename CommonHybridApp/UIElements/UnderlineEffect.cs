using Xamarin.Forms;

namespace CommonHybridApp.UIElements
{
    /// <summary>
    /// Label 밑줄 (플랫폼의 "CommonHybridApp.UnderlineEffect")
    /// </summary>
    public class UnderlineEffect : RoutingEffect
    {
        public const string EffectNamespace = "CommonHybridApp";

        /// <summary>
        /// Must match the platform effect's group and export name exactly, or the effect resolves
        /// to nothing and no underline appears.
        /// </summary>
        public UnderlineEffect() : base(EffectNamespace + ".UnderlineEffect")
        {
        }
    }
}
