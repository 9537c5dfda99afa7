namespace AgriIotMaui.Pages.Controls.Iot
{
    public enum DeviceTreeTypeEnum { Both = 2 }

    public enum DeviceTreeMode { SingleSelection }

    /// <summary>A node chosen in the device tree: its organisation and model.</summary>
    public class Device
    {
        public long GroupId { get; set; }
        public string GroupName { get; set; }
        public string Brand { get; set; }
        public string Model { get; set; }
    }

    /// <summary>The device tree as a page: the user's organisations; a tap closes it with the chosen node as the sender of Closed.</summary>
    public class DevicePopupPage : ContentPage
    {
        public event EventHandler Closed;

        public DevicePopupPage(DeviceTreeTypeEnum type, DeviceTreeMode mode)
        {
            Title = "选择组织";
            var list = new ListView { ItemTemplate = new DataTemplate(() => { var cell = new TextCell(); cell.SetBinding(TextCell.TextProperty, nameof(Device.GroupName)); return cell; }) };
            list.ItemTapped += async (s, e) =>
            {
                Closed?.Invoke(e.Item, EventArgs.Empty);
                await Navigation.PopAsync();
            };
            Content = list;
            Loaded += async (s, e) =>
            {
                var groups = await App.ApiClient.GetUserDeviceGroupAsync();
                list.ItemsSource = groups.Result?.Select(g => new Device { GroupId = long.Parse(g.Id), GroupName = g.Name }).ToList();
            };
        }
    }
}
