namespace AgriIotMaui
{
    public static partial class MauiProgram
    {
        /// <summary>Runs the action on the UI thread; the task ends when it has run.</summary>
        public static Task DoActionAsync(Action action)
        {
            var dispatcher = Application.Current.Dispatcher;
            if (dispatcher.IsDispatchRequired) return dispatcher.DispatchAsync(action);
            action();
            return Task.CompletedTask;
        }

        public static Task DoActionAsync(Func<Task> action)
        {
            var dispatcher = Application.Current.Dispatcher;
            return dispatcher.IsDispatchRequired ? dispatcher.DispatchAsync(action) : action();
        }
    }

    /// <summary>The app's windows: the root window, whose page (the shell) pages navigate through.</summary>
    public static class Windows
    {
        public static Window RootWindow => Application.Current?.Windows.FirstOrDefault() as Window;
    }
}
