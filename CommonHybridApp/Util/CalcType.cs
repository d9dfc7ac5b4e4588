namespace CommonHybridApp.Util
{
    public class CalcType
    {
        /// <summary>
        /// 버전 비교. 최신 버전이 높으면 1, 낮으면 -1, 같으면 0.
        /// "1.2.10" 처럼 점으로 나눈 숫자를 앞에서부터 비교하고, 없는 자리는 0 으로 본다.
        /// </summary>
        public static int Version(string currentVersion, string latestVersion)
        {
            string[] current = currentVersion.Split('.');
            string[] latest = latestVersion.Split('.');
            int count = System.Math.Max(current.Length, latest.Length);

            for (int i = 0; i < count; i++)
            {
                int c = 0;
                int l = 0;
                if (i < current.Length) int.TryParse(current[i], out c);
                if (i < latest.Length) int.TryParse(latest[i], out l);

                if (l > c) return 1;
                if (l < c) return -1;
            }
            return 0;
        }
    }
}
