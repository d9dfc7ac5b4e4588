// Stand-in for the shop's server API, which cannot be had here: one shop, read from a JSON data
// file (shop.json beside it, or --data PATH). Replies are made from each request and that data:
// the shop number, the app's release info, pages of pushes, and the device registrations and push
// reads it is sent, which it keeps and shows back under /stand-in/ for tests.
// Run: dotnet run --project stubs/ShopServer -- --urls http://127.0.0.1:5080
using System.Globalization;
using System.Text;
using System.Text.Json.Nodes;

ShopServer.Create(args).Run();

public static class ShopServer
{
    // Shop number that the app sends in test mode (NoticeSettingData, PushListData).
    const string TestShopsno = "testmd";

    public static WebApplication Create(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        var app = builder.Build();

        string dataPath = app.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "shop.json");
        var shop = JsonNode.Parse(File.ReadAllText(dataPath));
        string shopsno = (string)shop["shopsno"];
        var registrations = new List<JsonObject>();
        var reads = new List<JsonObject>();

        bool KnownShop(string sno) => sno == shopsno || sno == TestShopsno;
        string Absolute(HttpRequest request, string path) =>
            string.IsNullOrEmpty(path) || path.Contains("://") ? path : $"{request.Scheme}://{request.Host}{path}";
        string Base64(string text) => Convert.ToBase64String(Encoding.UTF8.GetBytes(text));

        // The shop of this domain.
        app.MapMethods("/_gcs_api/chkshopsno", new[] { "GET", "POST" }, () => new JsonObject { ["result"] = 1, ["msg"] = "", ["shopsno"] = shopsno });

        // The app's release info for the shop and OS; -1 with a message when there is none.
        app.MapPost("/_gcs_api/app_release_info", (HttpRequest request) =>
        {
            var form = request.Form;
            var info = KnownShop(form["shopSno"]) ? shop["app_info"]?[(string)form["mobileapp_os"]] : null;
            var period = (info ?? shop["app_info"]?["ANDROID"])?["period"]?.DeepClone()
                ?? new JsonObject { ["start"] = "0000-00-00", ["end"] = "0000-00-00", ["launched"] = "0000-00-00" };
            if (info == null)
                return new JsonObject { ["result"] = -1, ["msg"] = Base64((string)shop["no_app_message"]), ["data"] = new JsonObject { ["period"] = period } };

            var navigation = info["navigation"];
            var labels = new JsonArray(navigation["label"].AsArray().Select(l => (JsonNode)Base64((string)l)).ToArray());
            return new JsonObject
            {
                ["result"] = 1,
                ["msg"] = "",
                ["data"] = new JsonObject
                {
                    ["splash"] = new JsonArray(info["splash"].AsArray().Select(s => (JsonNode)Absolute(request, (string)s)).ToArray()),
                    ["navigation"] = new JsonObject
                    {
                        ["type"] = (string)navigation["type"],
                        ["url"] = Absolute(request, (string)navigation["url"]),
                        ["background"] = (string)navigation["background"],
                        ["label"] = labels
                    },
                    ["period"] = period,
                    ["version"] = (string)info["version"],
                    ["store_url"] = (string)info["store_url"]
                }
            };
        });

        // Pages of pushes, newest first, sent on or after start_date.
        JsonObject PushList(HttpRequest request)
        {
            var form = request.Form;
            if (!KnownShop(form["shopsno"]))
                return new JsonObject { ["result"] = 0, ["msg"] = "unknown shop" };
            int.TryParse(form["page"], out int page);
            int.TryParse(form["perpage"], out int perpage);
            page = Math.Max(page, 1);
            perpage = perpage > 0 ? perpage : 10;
            DateTime.TryParse(form["start_date"], CultureInfo.InvariantCulture, DateTimeStyles.None, out var startDate);

            var list = shop["pushes"].AsArray()
                .Where(p => DateTime.Parse((string)p["req_date"], CultureInfo.InvariantCulture) >= startDate)
                .OrderByDescending(p => (int)p["push_seq"])
                .Skip((page - 1) * perpage).Take(perpage)
                .Select(p => (JsonNode)new JsonObject
                {
                    ["title"] = (string)p["title"],
                    ["body"] = (string)p["body"],
                    ["image"] = Absolute(request, (string)p["image"]),
                    ["link"] = Absolute(request, (string)p["link"]),
                    ["req_date"] = (string)p["req_date"],
                    ["push_seq"] = (int)p["push_seq"]
                });
            return new JsonObject { ["result"] = 1, ["msg"] = "", ["data"] = new JsonObject { ["list"] = new JsonArray(list.ToArray()) } };
        }
        app.MapPost("/_gcs_api/push_list", PushList);
        app.MapPost("/_gcs_api/push_list_test", PushList);

        // A device's push registration: the latest one per shop and device is kept.
        JsonObject NoticeSetting(HttpRequest request, string endpoint)
        {
            var form = request.Form;
            if (!KnownShop(form["shopsno"]))
                return new JsonObject { ["result"] = 0, ["msg"] = "unknown shop" };
            var registration = new JsonObject { ["endpoint"] = endpoint };
            foreach (var field in form)
                registration[field.Key] = field.Value.ToString();
            lock (registrations)
            {
                registrations.RemoveAll(r => (string)r["shopsno"] == form["shopsno"] && (string)r["device_id"] == form["device_id"]);
                registrations.Add(registration);
            }
            return new JsonObject { ["result"] = 1, ["msg"] = "" };
        }
        app.MapPost("/_gcs_api/noti_setting", (HttpRequest request) => NoticeSetting(request, "noti_setting"));
        app.MapPost("/_gcs_api/noti_setting_test", (HttpRequest request) => NoticeSetting(request, "noti_setting_test"));

        // A push the member opened.
        app.MapPost("/_gcs_api/read_push", (HttpRequest request) =>
        {
            var read = new JsonObject();
            foreach (var field in request.Form)
                read[field.Key] = field.Value.ToString();
            lock (reads) reads.Add(read);
            return new JsonObject { ["result"] = 1, ["msg"] = "" };
        });

        // What the server was sent, for tests.
        app.MapGet("/stand-in/registrations", () => { lock (registrations) return new JsonArray(registrations.Select(r => r.DeepClone()).ToArray()); });
        app.MapGet("/stand-in/reads", () => { lock (reads) return new JsonArray(reads.Select(r => r.DeepClone()).ToArray()); });

        return app;
    }
}
