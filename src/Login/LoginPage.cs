/*
 * Signs the user in and sends writes for ApiClient. The button posts the user name and password to
 * api/v1/login. On success it stores the user and token in MauiProgram.userInfos, creates
 * App.ApiClient with this page and the token, loads the user, starts the realtime connection
 * without waiting for it, and moves to the home route. SetPointValue relies on the token stored at
 * login and turns each HTTP outcome into a status number.
 */
using System.Net;
using System.Net.Http.Headers;
using AgriIotMaui.Api;
using AgriIotMaui.Api.Models;
using Newtonsoft.Json;

namespace AgriIotMaui.Pages.Login
{
    /// <summary>
    /// 登录: user name, password and a sign-in button. The token it gets is what every client sends; it also
    /// writes point values for ApiClient (m_loginPage.SetPointValue).
    /// </summary>
    public class LoginPage : ContentPage
    {
        /// <summary>
        /// Relative paths such as api/v1/login are resolved against AppSettings.BaseAddress.
        /// </summary>
        readonly HttpClient m_client = new HttpClient { BaseAddress = new Uri(AppSettings.BaseAddress) };
        readonly Entry entry_user;
        readonly Entry entry_password;
        readonly Button btnLogin;

        public LoginPage()
        {
            Title = "登录";
            Shell.SetNavBarIsVisible(this, false);
            entry_user = new Entry { Placeholder = "用户名" };
            entry_password = new Entry { Placeholder = "密码", IsPassword = true };
            btnLogin = new Button { Text = "登录", BackgroundColor = Color.FromArgb("#16A085"), TextColor = Colors.White };
            btnLogin.Clicked += BtnLogin_Clicked;
            Content = new VerticalStackLayout
            {
                Padding = new Thickness(30, 80),
                Spacing = 16,
                Children =
                {
                    new Label { Text = "农业物联网", FontSize = 24, HorizontalOptions = LayoutOptions.Center },
                    entry_user, entry_password, btnLogin
                }
            };
        }

        async void BtnLogin_Clicked(object sender, EventArgs e)
        {
            // A user name of only spaces is rejected, but the password is checked only for
            // emptiness, so spaces count as a password.
            if (string.IsNullOrWhiteSpace(entry_user.Text) || string.IsNullOrEmpty(entry_password.Text))
            {
                await DisplayAlert("提示", "请输入用户名和密码", "确定");
                return;
            }
            // The finally block turns the button back on after every outcome, including the early
            // return on failure.
            btnLogin.IsEnabled = false;
            try
            {
                // The user name is trimmed; the password is sent exactly as typed.
                var body = new StringContent(JsonConvert.SerializeObject(new { UserName = entry_user.Text.Trim(), Password = entry_password.Text }));
                body.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                EntityResult<LoginResult> res;
                try
                {
                    var msg = await m_client.PostAsync("api/v1/login", body);
                    res = JsonConvert.DeserializeObject<EntityResult<LoginResult>>(await msg.Content.ReadAsStringAsync());
                }
                catch
                {
                    // A network error or a body that cannot be parsed both end here as status -10,
                    // which shows 网络异常.
                    res = new EntityResult<LoginResult> { Status = -10, Msg = "网络异常" };
                }
                // Any non-zero status, or a missing Result, shows the server's Msg, or 网络异常 when
                // the whole response is null.
                if (res == null || res.Status != 0 || res.Result == null)
                {
                    await DisplayAlert("登录失败", res?.Msg ?? "网络异常", "确定");
                    return;
                }
                // If the response has no User, an empty UserInfos is used so the token is still
                // stored.
                var user = res.Result.User ?? new UserInfos();
                user.token = res.Result.Token;
                MauiProgram.userInfos = user;
                // ApiClient receives this page so it can send point writes through SetPointValue
                // later.
                App.ApiClient = new ApiClient(this, res.Result.Token);
                await App.ApiClient.GetUserAsync();
                // The result is discarded, so navigation does not wait for the realtime
                // connection.
                _ = App.ConnectRealtimeAsync();
                // Clears the password so it is gone if the user comes back to this page.
                entry_password.Text = string.Empty;
                await Shell.Current.GoToAsync("///HomePage");
            }
            finally
            {
                btnLogin.IsEnabled = true;
            }
        }

        /// <summary>Writes a point's value through the server and returns the status (0 = ok, -2 = sign-in expired).</summary>
        public async Task<int> SetPointValue(long id, string value)
        {
            try
            {
                // The header is set again on every call from the current token in
                // MauiProgram.userInfos.
                m_client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", MauiProgram.userInfos.token);
                var content = new StringContent(JsonConvert.SerializeObject(new PointValue { Value = value }));
                content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                var msg = await m_client.PutAsync($"api/v1/points/{id}/value", content);
                // Results map as follows: 401 gives -2, 400 gives 1, any other non-200 gives -10,
                // and a 200 gives the body's Status, or -10 if the body is null. Exceptions also
                // give -10.
                if (msg.StatusCode == HttpStatusCode.Unauthorized) return -2;
                if (msg.StatusCode == HttpStatusCode.BadRequest) return 1;
                if (msg.StatusCode != HttpStatusCode.OK) return -10;
                return JsonConvert.DeserializeObject<Result>(await msg.Content.ReadAsStringAsync())?.Status ?? -10;
            }
            catch
            {
                return -10;
            }
        }

        /// <summary>
        /// The shape of the login response's Result: the bearer token and the signed-in user.
        /// </summary>
        public class LoginResult
        {
            public string Token { get; set; }
            public UserInfos User { get; set; }
        }
    }
}
