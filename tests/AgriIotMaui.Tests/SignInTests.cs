/*
 * Drives the login page: a wrong password must raise a failure alert and keep the login page up,
 * then the right one must reach the home page with an API client and the user's organisation set.
 */
using AgriIotMaui.Pages.Home;
using AgriIotMaui.Pages.Login;

namespace AgriIotMaui.Tests
{
    [Collection("app")]
    public class SignInTests
    {
        readonly Driver d;
        public SignInTests(Driver driver) => d = driver;

        [Fact]
        public async Task WrongPasswordStaysThenGoodOneReachesHome()
        {
            // Goes back to the login route first when a token is already held from an earlier
            // sign-in.
            if (MauiProgram.userInfos?.token != null) await Shell.Current.GoToAsync("///LoginPage");
            await d.WaitPage<LoginPage>();
            d.Type("用户名", "admin");
            d.Type("密码", "wrong");
            d.Tap("登录");
            var alert = await d.WaitDialog(x => x.Message == "用户名或密码错误");
            Assert.Equal("登录失败", alert.Title);
            Assert.IsType<LoginPage>(d.Page);

            d.Type("密码", "123456");
            d.Tap("登录");
            await d.WaitPage<HomePage>();
            Assert.NotNull(App.ApiClient);
            Assert.Equal("1", MauiProgram.userInfos.orgId);
        }
    }
}
