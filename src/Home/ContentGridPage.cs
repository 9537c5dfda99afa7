/*
 * Lists devices from a DevicelistViewModel and opens a tapped device's page. The list's
 * ItemsSource is bound to the view model's Devices. When a DevicelistViewModel becomes the
 * BindingContext, LoadAsync fills it with the url and param given to the constructor. Selecting a
 * device asks DevicePages.For for its page and pushes that page on the Shell's navigation stack.
 */
using AgriIotMaui.Bean;
using AgriIotMaui.Utils;
using AgriIotMaui.ViewModels;

namespace AgriIotMaui.Pages.Home
{
    /// <summary>
    /// The devices at url that the server finds with the given parameters (status, gateway, deviceQuery, query),
    /// loaded once its DevicelistViewModel is set; tapping a device opens its page.
    /// </summary>
    public class ContentGridPage : ContentView
    {
        readonly Dictionary<string, object> param;
        readonly string url;
        readonly Action<string> onGroup;
        readonly CollectionView list;

        public ContentGridPage(Dictionary<string, object> param, string url, Action<string> onGroup) : this(0, param, url, onGroup) { }

        public ContentGridPage(int mode, Dictionary<string, object> param, string url, Action<string> onGroup)
        {
            this.param = param;
            this.url = url;
            this.onGroup = onGroup;
            list = new CollectionView { SelectionMode = SelectionMode.Single, ItemTemplate = new DataTemplate(LoadDeviceTemplate), EmptyView = "暂无设备" };
            // The binding is by name, so the rows come only through the view model's Devices and
            // not from this view.
            list.SetBinding(ItemsView.ItemsSourceProperty, nameof(DevicelistViewModel.Devices));
            list.SelectionChanged += async (s, e) =>
            {
                if (list.SelectedItem is not BaseDevice device) return;
                list.SelectedItem = null;
                // The page is awaited before the push because some device types fetch data to
                // build their page.
                await Shell.Current.Navigation.PushAsync(await DevicePages.For(device));
            };
            Content = list;
        }

        object LoadDeviceTemplate()
        {
            var name = new Label { FontSize = 14, TextColor = Colors.Black };
            name.SetBinding(Label.TextProperty, nameof(BaseDevice.name));
            var sn = new Label { FontSize = 12, TextColor = Colors.Gray };
            sn.SetBinding(Label.TextProperty, nameof(BaseDevice.sn));
            var online = new Label { FontSize = 12, HorizontalOptions = LayoutOptions.End };
            online.SetBinding(Label.TextProperty, nameof(BaseDevice.statusText));
            // Name and serial number are stacked in the wide left column, and the status text sits
            // in the auto-width right column.
            var row = new Grid { Padding = new Thickness(10, 8), ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) } };
            row.Add(new VerticalStackLayout { Children = { name, sn } }, 0, 0);
            row.Add(online, 1, 0);
            return row;
        }

        protected override async void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Each change to a DevicelistViewModel starts a new load; any other context is
            // ignored.
            if (BindingContext is not DevicelistViewModel vm) return;
            try
            {
                await vm.LoadAsync(url, param);
            }
            catch (Exception ex)
            {
                // The exception is caught because nothing can await this async void handler, so an
                // error would otherwise escape it.
                ToastUtil.Current.Error(ex.Message);
            }
        }
    }
}
