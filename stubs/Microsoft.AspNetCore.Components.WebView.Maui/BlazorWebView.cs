// Stand-in for Microsoft.AspNetCore.Components.WebView.Maui (not served here): BlazorWebView renders Blazor components in a
// platform web view, which a headless run has none of. The view keeps its host page and root components and renders
// nothing; with no web view ready, TryDispatchAsync runs no work and says so (false), as the real one does before start.
namespace Microsoft.AspNetCore.Components.WebView.Maui
{
    public class BlazorWebView : View
    {
        public string HostPage { get; set; }
        public IList<RootComponent> RootComponents { get; } = new List<RootComponent>();

        public Task<bool> TryDispatchAsync(Action<IServiceProvider> workItem) => Task.FromResult(false);
    }

    public class RootComponent
    {
        public Type ComponentType { get; set; }
        public string Selector { get; set; }
    }
}
