/*
 * Builds the MAUI app with App as its root and the timing services registered, and keeps the
 * signed-in user as static state that other code reads.
 */
namespace AgriIotMaui
{
    public static partial class MauiProgram
    {
        /// <summary>The signed-in user; filled by the sign-in page.</summary>
        public static UserInfos userInfos { get; set; } = new UserInfos();

        public static MauiApp CreateMauiApp()
        {
            var builder = MauiApp.CreateBuilder();
            builder.UseMauiApp<App>();
            // Must run before Build, because services cannot be added once the app is built.
            builder.AddTimingServices();
            return builder.Build();
        }
    }

    public class UserInfos
    {
        public string token { get; set; }
        public string userId { get; set; }
        public string userName { get; set; }
        public string realName { get; set; }
        public string orgId { get; set; }
        public string orgName { get; set; }
        public string groupPath { get; set; }
    }
}
