/*
 * Feeds hand-built JSON replies to the app's model parsers and checks versions, decoded texts,
 * dates, visibility flags and the null results for failed or unreadable replies, with no app or
 * server running. Test parallelization is off for the whole assembly, because these tests and
 * AppHost's tests share static state such as CrossVersion.Current and the statics that AppHost
 * resets. The app-info builder follows the shape of the shop server's release reply.
 */
using CommonHybridApp.Model;
using CommonHybridApp.Util;
using CommonHybridApp.Vars;
using System.Text;
using Version.Plugin;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CommonHybridApp.Tests
{
    /// <summary>The rules behind the start, menu and push list that need no platform.</summary>
    public class ParsingTests
    {
        /// <summary>
        /// Encodes as UTF-8 then Base64, matching how the server encodes msg and labels, so the
        /// parsers' decoding gets exercised.
        /// </summary>
        static string B64(string text) => Convert.ToBase64String(Encoding.UTF8.GetBytes(text));

        [Fact]
        public void VersionComparesPartByPart()
        {
            // Versions are compared part by part as numbers: 9 against 10 makes the second version
            // newer and the result positive, and a missing part counts as 0, so 1.2.0 equals 1.2.
            Assert.True(CalcType.Version("1.2.9", "1.2.10") > 0);
            Assert.True(CalcType.Version("2.0", "1.9.9") < 0);
            Assert.Equal(0, CalcType.Version("1.2.0", "1.2"));
        }

        /// <summary>
        /// The default period has zero dates for end and launched, which the parser turns into
        /// DateTime.MinValue.
        /// </summary>
        static string AppInfo(int result, string version, string period = "{\"start\":\"2026-01-01\",\"end\":\"0000-00-00\",\"launched\":\"0000-00-00\"}")
        {
            return "{\"result\":" + result + ",\"msg\":\"" + B64("점검 중입니다") + "\",\"data\":{\"splash\":[\"a.png\",\"b.png\"],"
                + "\"navigation\":{\"type\":\"img\",\"url\":\"nav.png\",\"background\":\"#112233\",\"label\":[\"" + B64("홈") + "\"]},"
                + "\"period\":" + period + ",\"version\":\"" + version + "\",\"store_url\":\"market://details?id=x\"}}";
        }

        [Fact]
        public async Task AppInfoKeepsTheAppsVersionPartsAndDecodesTexts()
        {
            // The installed version is a shared static, so each test sets it before parsing.
            CrossVersion.Current.Version = "1.8.0";
            var model = await AppInfoModel.Parsing(AppInfo(1, "1.9.3.77"));

            Assert.Equal("1.9.3", model.version);
            Assert.Equal("1.8.0", model.currentVer);
            Assert.Equal("홈", model.naviation.label[0]);
            Assert.Equal("#112233", model.naviation.background);
            Assert.Equal(new DateTime(2026, 1, 1), model.period.start);
            Assert.Equal(DateTime.MinValue, model.period.launched);
            Assert.Equal(new[] { "a.png", "b.png" }, model.splash);

            // An empty server version counts as the installed one.
            Assert.Equal("1.8.0", (await AppInfoModel.Parsing(AppInfo(1, ""))).version);
        }

        [Fact]
        public async Task AppInfoFailureCarriesTheDecodedMessage()
        {
            CrossVersion.Current.Version = "1.0.0";
            var model = await AppInfoModel.Parsing(AppInfo(-1, "1.0.0"));
            Assert.Equal(-1, model.result);
            Assert.Equal("점검 중입니다", model.msg);
            Assert.NotNull(model.period);

            // The blocking parser reads nothing past msg for a failure.
            var sync = AppInfoModel.SyncParsing(AppInfo(-1, "1.0.0"));
            Assert.Equal("점검 중입니다", sync.msg);
            Assert.Null(sync.naviation);
            // The blocking parser reads a success reply in full.
            Assert.Equal("#112233", AppInfoModel.SyncParsing(AppInfo(1, "1.2.3")).naviation.background);
        }

        [Fact]
        public async Task PushListFlagsLinksAndImages()
        {
            string json = "{\"result\":1,\"data\":{\"list\":["
                + "{\"title\":\"t1\",\"body\":\"b1\",\"image\":\"http://x/i.png\",\"link\":\"http://x/p\",\"req_date\":\"2026-12-01\",\"push_seq\":7},"
                + "{\"title\":\"t2\",\"body\":\"b2\",\"image\":\"\",\"link\":\"x\",\"req_date\":\"2026-12-02\",\"push_seq\":6}]}}";
            var list = await PushListModel.Parsing(json);

            // Push_Idx takes push_seq, in the order of the reply.
            Assert.Equal(new[] { 7, 6 }, list.Select(p => p.Push_Idx));
            // The first item's link and image give a detail view and an image height of 180; the
            // second item's bare link and empty image give neither, and its height is 0.
            Assert.True(list[0].ShowDetailView);
            Assert.True(list[0].ImageVisible);
            Assert.Equal(180, list[0].ImageHeight);
            Assert.False(list[1].ShowDetailView);
            Assert.False(list[1].ImageVisible);
            Assert.Equal(0, list[1].ImageHeight);
            Assert.All(list, p => Assert.Equal(ResourceVars.CHECK_OFF, p.CheckPath));

            // A reply with result 0 and no data parses to null rather than to an empty list.
            Assert.Null(await PushListModel.Parsing("{\"result\":0}"));
        }

        [Fact]
        public async Task ShopNumberAndBasicReplies()
        {
            var shop = ShopSnoModel.Parsing("{\"result\":1,\"msg\":\"\",\"shopsno\":\"123456\"}");
            Assert.Equal("123456", shop.shopsno);
            // Text that is not JSON gives null, as an empty reply does for BasicResultModel below.
            Assert.Null(ShopSnoModel.Parsing("not json"));

            var basic = await BasicResultModel.Parsing("{\"result\":1,\"msg\":\"ok\"}");
            Assert.Equal(1, basic.Result);
            Assert.Equal("ok", basic.Msg);
            Assert.Null(await BasicResultModel.Parsing(""));
        }
    }
}
