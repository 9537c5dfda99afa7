namespace AgriIotMaui.Tests
{
    public partial class Driver
    {
        /// <summary>Taps the image with that file (or its tappable container).</summary>
        public void TapImage(string file)
            => Ui.Tap(All<Image>().First(i => (i.Source as FileImageSource)?.File == file));

        /// <summary>Waits for a toast or a dialog shown after the given counts (earlier tests may have shown the same).</summary>
        public Task WaitToast(int after, string text) => WaitFor(() => Toasts.Skip(after).Contains(text), "toast " + text);
        public Task WaitDialogAfter(int after, string message) => WaitFor(() => Dialogs.Skip(after).Any(x => x.Message == message), "dialog " + message);

        /// <summary>Selects the first row of the items view that matches, as a tap on it would.</summary>
        public static void Pick<T>(Element view, Func<T, bool> match)
            => Ui.Select(view, Ui.Items(view).Cast<object>().ToList().FindIndex(i => i is T t && match(t)));
    }
}
