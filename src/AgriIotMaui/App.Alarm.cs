using AgriIotMaui.Services;

namespace AgriIotMaui
{
    public partial class App
    {
        /// <summary>The alarm server's client; it sends the signed-in user's token.</summary>
        public static IotAngelClient IotAngelClient { get; } = new IotAngelClient();
    }
}
