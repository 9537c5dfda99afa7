using System.Collections.Concurrent;
using AgriIotMaui.Pages.Home;
using AgriIotMaui.Pages.Login;
using AgriIotServer;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AgriIotMaui.Tests
{
    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<Driver> { }

    /// <summary>
    /// The server stand-in on a free loopback port and the app through the host stand-in, shared by every test,
    /// with what a user does: type, tap, select, answer a dialog, wait for a page.
    /// </summary>
    public partial class Driver : IDisposable
    {
        public WebApplication Server { get; }
        public Store Store { get; }
        public HeadlessHost Host { get; }
        /// <summary>Answers for the next dialogs, in order; when empty a dialog is accepted.</summary>
        public ConcurrentQueue<string> Answers { get; } = new();

        public Driver()
        {
            Server = ServerApp.Build("http://127.0.0.1:0");
            Server.StartAsync().GetAwaiter().GetResult();
            Store = Server.Services.GetRequiredService<Store>();
            Environment.SetEnvironmentVariable("AGRIIOT_SERVER", Server.Urls.First() + "/");
            Host = HeadlessHost.Start(d => Answers.TryDequeue(out var a) ? a : d.Kind == "prompt" ? null : d.Accept ?? d.Cancel);
        }

        public Page Page => Host.CurrentPage;

        public static async Task WaitFor(Func<bool> condition, string what, int ms = 10000)
        {
            var end = DateTime.Now.AddMilliseconds(ms);
            bool Holds()
            {
                try { return condition(); }
                catch (ArgumentOutOfRangeException) { return false; }
                catch (InvalidOperationException) { return false; }
            }
            while (!Holds())
            {
                if (DateTime.Now > end) throw new TimeoutException("waited for " + what);
                await Task.Delay(50);
            }
        }

        public async Task<T> WaitPage<T>(int ms = 10000) where T : Page
        {
            await WaitFor(() => Page is T, typeof(T).Name + $" (showing {Page?.GetType().Name})", ms);
            return (T)Page;
        }

        /// <summary>Signs in as the seed user if needed and returns to HomePage.</summary>
        public async Task<HomePage> Home()
        {
            foreach (var _ in Host.Window.Navigation.ModalStack.ToList()) await Host.Window.Navigation.PopModalAsync(false);
            Answers.Clear();
            lock (Host.Dialogs) Host.Dialogs.Clear();
            if (MauiProgram.userInfos?.token == null)
            {
                await WaitPage<LoginPage>();
                Type("用户名", "admin");
                Type("密码", "123456");
                Tap("登录");
            }
            else await Shell.Current.GoToAsync("///HomePage");
            var home = await WaitPage<HomePage>();
            await home.Navigation.PopToRootAsync(false);
            return home;
        }

        public IEnumerable<T> All<T>() => Ui.All<T>(Page);

        public InputView Input(string placeholder) => All<InputView>().First(i => i.Placeholder == placeholder);
        public void Type(string placeholder, string text) => Ui.Type(Input(placeholder), text);

        /// <summary>Taps the button or tappable label (or its tappable container) whose text is given.</summary>
        public void Tap(string text)
        {
            var target = Ui.Walk(Page).FirstOrDefault(e => e is Button b && b.Text == text && b.IsVisible)
                ?? Ui.Walk(Page).First(e => e is Label l && (l.Text == text || l.FormattedText?.ToString() == text));
            Ui.Tap(target);
        }

        public List<string> Texts() => Ui.Texts(Page).ToList();

        /// <summary>The dialogs shown so far: a copy, since the app's handlers add to the list on their own threads.</summary>
        public List<DialogRequest> Dialogs { get { lock (Host.Dialogs) return Host.Dialogs.ToList(); } }

        public async Task<DialogRequest> WaitDialog(Func<DialogRequest, bool> match, int ms = 10000)
        {
            DialogRequest found = null;
            await WaitFor(() => (found = Dialogs.LastOrDefault(x => { try { return match(x); } catch (NullReferenceException) { return false; } })) != null, "dialog", ms);
            return found;
        }

        public static List<string> Toasts { get { lock (CommunityToolkit.Maui.Alerts.Toast.Shown) return CommunityToolkit.Maui.Alerts.Toast.Shown.ToList(); } }

        public void Dispose() => Server.StopAsync().GetAwaiter().GetResult();
    }
}
