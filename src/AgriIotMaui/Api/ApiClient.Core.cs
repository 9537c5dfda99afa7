using AgriIotMaui.Pages.Login;

namespace AgriIotMaui.Api
{
    public partial class ApiClient
    {
        readonly HttpClient m_nomalClient;
        readonly string m_token;
        readonly LoginPage m_loginPage;
        int m_uid;

        /// <summary>The signed-in user's id, known after GetUserAsync.</summary>
        public int UserId => m_uid;

        public ApiClient(LoginPage loginPage, string token)
        {
            m_loginPage = loginPage;
            m_token = token;
            m_nomalClient = new HttpClient { BaseAddress = new Uri(AppSettings.BaseAddress) };
        }
    }
}
