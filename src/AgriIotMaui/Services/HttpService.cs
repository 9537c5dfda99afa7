using Microsoft.Extensions.DependencyInjection;
using System.Net.Http.Headers;

namespace AgriIotMaui.Services
{
    /// <summary>Gives the HttpClient the app's timing and pump pages call: the server's base address and the signed-in user's token.</summary>
    public class HttpService
    {
        public Task<HttpClient> GetHttpHubClientAsync()
        {
            var client = new HttpClient { BaseAddress = new Uri(AppSettings.BaseAddress) };
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", MauiProgram.userInfos?.token);
            return Task.FromResult(client);
        }
    }

    /// <summary>Shows a short message to the user.</summary>
    public interface IToastService
    {
        Task ShowMessageAsync(string message, TimeSpan? duration = null);
    }

    /// <summary>Shows messages as toolkit toasts.</summary>
    public class ToastService : IToastService
    {
        public Task ShowMessageAsync(string message, TimeSpan? duration = null)
            => CommunityToolkit.Maui.Alerts.Toast.Make(message, duration > TimeSpan.FromSeconds(2) ? CommunityToolkit.Maui.Core.ToastDuration.Long : CommunityToolkit.Maui.Core.ToastDuration.Short).Show();
    }

    /// <summary>Resolves the app's services from the running window's container.</summary>
    public static class ServiceHelper
    {
        public static T GetService<T>()
            => Application.Current.Windows[0].Handler.MauiContext.Services.GetService<T>();
    }
}
