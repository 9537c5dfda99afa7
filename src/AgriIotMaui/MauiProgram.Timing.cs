/*
 * Registers the HTTP and toast services as singletons, so each resolution from the container
 * returns one shared instance, and IToastService resolves to ToastService.
 */
using Microsoft.Extensions.DependencyInjection;
using AgriIotMaui.Services;

namespace AgriIotMaui
{
    public static partial class MauiProgram
    {
        /// <summary>The services the timing pages resolve through ServiceHelper.</summary>
        static MauiAppBuilder AddTimingServices(this MauiAppBuilder builder)
        {
            builder.Services.AddSingleton<HttpService>();
            builder.Services.AddSingleton<IToastService, ToastService>();
            return builder;
        }
    }
}
