// Stand-in for the backend server: sign-in. A good user name and password get a new token and the user.
using System.Text.Json.Nodes;

namespace AgriIotServer.Areas
{
    public static class Auth
    {
        public static bool IsOpen(PathString path) => path.StartsWithSegments("/api/v1/login");

        public static void Map(WebApplication app, Store store)
        {
            app.MapPost("/api/v1/login", (JsonObject body) =>
            {
                var name = body?["UserName"]?.ToString();
                var password = body?["Password"]?.ToString();
                lock (store.Lock)
                {
                    var user = store.Find("users", name, "UserName");
                    if (user == null || user["Password"]?.ToString() != password)
                        return Results.Json(Store.Fail(1, "用户名或密码错误"));
                    var token = Guid.NewGuid().ToString("N");
                    store.Tokens[token] = user;
                    return Results.Json(Store.Ok(new JsonObject
                    {
                        ["Token"] = token,
                        ["User"] = new JsonObject
                        {
                            ["userId"] = user["Id"]?.ToString(),
                            ["userName"] = name,
                            ["realName"] = user["RealName"]?.ToString(),
                            ["orgId"] = user["OrgId"]?.ToString(),
                            ["orgName"] = user["OrgName"]?.ToString(),
                            ["groupPath"] = user["GroupPath"]?.ToString()
                        }
                    }));
                }
            });
        }
    }
}
