// Stand-in for Android.Net.Uri.
namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        private readonly string uriString;

        private Uri(string uriString) { this.uriString = uriString; }

        public static Uri Parse(string uriString) => new Uri(uriString);

        /// <summary>The part before the first ':' ("tel", "https"), or null.</summary>
        public string Scheme
        {
            get
            {
                int colon = uriString.IndexOf(':');
                // Lowercased here; Android's getScheme returns the scheme as written.
                return colon > 0 ? uriString.Substring(0, colon).ToLowerInvariant() : null;
            }
        }

        public string Host => System.Uri.TryCreate(uriString, System.UriKind.Absolute, out var uri) ? uri.Host : null;

        public override string ToString() => uriString;
    }
}
