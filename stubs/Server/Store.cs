// Stand-in for the backend server: the in-memory data, loaded from seed.json; every write changes what later reads return.
using System.Text.Json.Nodes;

namespace AgriIotServer
{
    public class Store
    {
        public JsonObject Data { get; private set; }
        public readonly Dictionary<string, JsonObject> Tokens = new();
        public readonly object Lock = new();

        public static Store Load(string path)
        {
            var store = new Store { Data = JsonNode.Parse(File.ReadAllText(path)).AsObject() };
            // A history row may be given as hours before the start, so that it lies in "the last days" on any day.
            foreach (var row in store.Items("pointHistory").Where(h => h["HoursAgo"] != null))
                row["Time"] = Now(row["HoursAgo"].GetValue<double>());
            return store;
        }

        /// <summary>A top-level array of the seed data (created empty when absent).</summary>
        public JsonArray Coll(string name)
        {
            if (Data[name] is not JsonArray a) Data[name] = a = new JsonArray();
            return a;
        }

        public IEnumerable<JsonObject> Items(string name) => Coll(name).OfType<JsonObject>();

        public JsonObject Find(string name, object id, string key = "Id")
            => Items(name).FirstOrDefault(o => o[key]?.ToString() == id?.ToString());

        public int NextId(string name, string key = "Id")
            => Items(name).Select(o => int.TryParse(o[key]?.ToString(), out var v) ? v : 0).DefaultIfEmpty(0).Max() + 1;

        /// <summary>The signed-in user of a request: its bearer token (or access_token query) must be one the server gave.</summary>
        public JsonObject UserOf(HttpContext ctx)
        {
            string token = null;
            var header = ctx.Request.Headers.Authorization.ToString();
            if (header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase)) token = header.Substring(7).Trim();
            if (string.IsNullOrEmpty(token)) token = ctx.Request.Query["access_token"];
            if (string.IsNullOrEmpty(token)) return null;
            lock (Lock) return Tokens.TryGetValue(token, out var user) ? user : null;
        }

        public static string Now(double hoursAgo = 0) => DateTime.Now.AddHours(-hoursAgo).ToString("yyyy-MM-dd HH:mm:ss");

        public static JsonObject Ok(JsonNode result = null, string msg = "")
            => new JsonObject { ["Status"] = 0, ["Msg"] = msg, ["Result"] = result };

        public static JsonObject Fail(int status, string msg)
            => new JsonObject { ["Status"] = status, ["Msg"] = msg };

        public static JsonNode Copy(JsonNode n) => n?.DeepClone();
    }
}
