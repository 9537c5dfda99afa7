// Stand-in for the backend server: an in-memory minimal API seeded from seed.json, bound to 127.0.0.1.
using System.Text.Json;
using AgriIotServer.Areas;

namespace AgriIotServer
{
    public static class ServerApp
    {
        /// <summary>Builds the server on the given address (e.g. http://127.0.0.1:0) with a fresh copy of the seed data.</summary>
        public static WebApplication Build(string url = null, string[] args = null)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions
            {
                Args = args ?? Array.Empty<string>(),
                ContentRootPath = AppContext.BaseDirectory
            });
            if (url != null) builder.WebHost.UseUrls(url);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
            var store = Store.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"));
            builder.Services.AddSingleton(store);
            builder.Services.AddSignalR();
            var app = builder.Build();
            app.Use(async (ctx, next) =>
            {
                if (Auth.IsOpen(ctx.Request.Path) || store.UserOf(ctx) != null) { await next(); return; }
                ctx.Response.StatusCode = 401;
            });
            Auth.Map(app, store);
            ApiClientEndpoints.Map(app, store);
            DeviceEndpoints.Map(app, store);
            SubDeviceEndpoints.Map(app, store);
            RunStatisticEndpoints.Map(app, store);
            LandEndpoints.Map(app, store);
            RotateEndpoints.Map(app, store);
            TimingEndpoints.Map(app, store);
            HomeEndpoints.Map(app, store);
            AlarmEndpoints.Map(app, store);
            WaterFertilizerEndpoints.Map(app, store);
            TriggerLinkageEndpoints.Map(app, store);
            SfjProgramEndpoints.Map(app, store);
            DeviceInfoEndpoints.Map(app, store);
            return app;
        }
    }

    public static class Program
    {
        public static void Main(string[] args) => ServerApp.Build(null, args).Run();
    }
}
