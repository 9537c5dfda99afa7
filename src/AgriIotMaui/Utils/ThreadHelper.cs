using AgriIotMaui.Bean;

namespace AgriIotMaui.Utils
{
    /// <summary>
    /// Runs work on the UI thread. The two- and three-argument forms also hand over the layer that shows a flyout
    /// (BoxLayer.Show) and the organisation drop-down of the page the user sees.
    /// </summary>
    public static class ThreadHelper
    {
        public class AppState
        {
            public BaseMenu SelectedGroup => SettingUtil.SelectedGroup;
        }

        /// <summary>Shows a flyout over the current page, as a page of its own on the navigation stack.</summary>
        public class BoxLayer
        {
            public void Show(ContentPage flyout) => Shell.Current.Navigation.PushAsync(flyout);
        }

        public static AppState app { get; } = new AppState();
        public static BoxLayer boxlayer { get; } = new BoxLayer();
        /// <summary>The organisation drop-down (with OptionItem) of the page on screen; that page sets it.</summary>
        public static object dropdownControl { get; set; }

        static IDispatcher Dispatcher => Application.Current.Dispatcher;

        public static void Run(Action action) => Dispatcher.Dispatch(action);

        public static void Run(Action<object, object> action) => Dispatcher.Dispatch(() => action(Dispatcher, boxlayer));

        public static void Run(Action<object, object, object> action) => Dispatcher.Dispatch(() => action(Dispatcher, boxlayer, dropdownControl));
    }
}
