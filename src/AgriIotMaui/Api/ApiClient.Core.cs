/*
 * Holds the state every ApiClient request shares: one HttpClient, the bearer token and the sign-in
 * page passed in at construction.
 */
using AgriIotMaui.Pages.Login;

namespace AgriIotMaui.Api
{
    public partial class ApiClient
    {
        readonly HttpClient m_nomalClient;
        readonly string m_token;
        readonly LoginPage m_loginPage;
        /// <summary>The signed-in user's id, set by GetUserAsync.</summary>
        int m_uid;

        public ApiClient(LoginPage loginPage, string token)
        {
            m_loginPage = loginPage;
            m_token = token;
            // AppSettings.BaseAddress always ends in '/', so relative paths such as "api/v1/..."
            // resolve beneath it.
            m_nomalClient = new HttpClient { BaseAddress = new Uri(AppSettings.BaseAddress) };
        }
    }
}
