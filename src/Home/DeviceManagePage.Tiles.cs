/*
 * Builds the device page's sections. For a group, provideDevice fetches the device-type dictionary
 * and the project's device tree for that group, and counts the devices of each type. It then
 * replaces that group's RegionRow in RegionRowList and hands the list a fresh copy. OptionLabel
 * exposes the drop-down label's text, and OnAppearing gives it to ThreadHelper. The tile, menu and
 * header templates are built in code.
 */
using AgriIotMaui.Bean;
using AgriIotMaui.Data;
using AgriIotMaui.Utils;

namespace AgriIotMaui.Pages.Home;

/// <summary>The device page's tiles per group, its organisation drop-down and the tile templates.</summary>
public partial class DeviceManagePage
{
    /// <summary>The organisation drop-down: its OptionItem is the text of the "请选择" label.</summary>
    public class OptionLabel
    {
        readonly Func<Label> label;
        public OptionLabel(Func<Label> label) => this.label = label;
        /// <summary>
        /// Each get and set calls the function, so the label is looked up when it is used, not when
        /// the OptionLabel is made.
        /// </summary>
        public string OptionItem { get => label().Text; set => label().Text = value; }
    }

    readonly BaseRepository baseRepository = new BaseRepository();
    readonly BaseCollecteCameraDialog baseCollecteCameraDialog = new BaseCollecteCameraDialog();
    readonly SwitchGrid switchGrid = new SwitchGrid();
    readonly ScrollView scrollView = new ScrollView();
    OptionLabel optionLabel;
    /// <summary>
    /// The OptionLabel is created once, on first use, and its lambda reads drapdownControl only
    /// when called.
    /// </summary>
    OptionLabel dropdownControl => optionLabel ??= new OptionLabel(() => drapdownControl);
    CollectionView tabBody => device_type;

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // This runs on every appearance, so ThreadHelper always holds the drop-down of the page
        // shown most recently.
        ThreadHelper.dropdownControl = dropdownControl;
    }

    /// <summary>Shows the group's section: a tile per device type with how many of the group's devices are of it (no group: the whole project).</summary>
    private async void provideDevice(string groupId)
    {
        try
        {
            // The serialise/deserialise round trip turns getList's result into typed lists.
            var types = JsonUtil.Current.DeserializeObject<List<BaseMenu>>(JsonUtil.Current.SerializeObject(await baseRepository.getList("/api/dictionarys/device/type/data")));
            var devices = JsonUtil.Current.DeserializeObject<List<BaseDevice>>(JsonUtil.Current.SerializeObject(await baseRepository.getList($"/api/device/project/{SettingUtil.SelProject.name}/{groupId}/tree")));
            // The list changes are posted to the dispatcher so they run on the UI thread after the
            // awaits.
            Dispatcher.Dispatch(() =>
            {
                RemoveItem(groupId);
                // Removing the group's old row before adding keeps one section per group, so a
                // second call for the same group replaces its section.
                RegionRowList.RemoveAll(r => r.title.id == groupId);
                // The title is the "this" menu entry when its id matches groupId; otherwise it is
                // a new menu named "设备".
                var title = dict_menu.TryGetValue("this", out var group) && group.id == groupId ? (BaseMenu)group : new BaseMenu { id = groupId, name = "设备" };
                var rows = new CollectionRows();
                // Counts are by exact type name. For example, types 杀虫灯 and 滑阀 with devices of
                // type 杀虫灯, 杀虫灯 and 虫情预测 give 2 and 0, and the 虫情预测 device is not counted.
                rows.AddRange(types.Select(t => new CollectionRow { type = t.name, count = devices.Count(d => d.collectionType == t.name) }));
                RegionRowList.Add(new RegionRow { title = title, rows = rows });
                // A new list instance is assigned so the CollectionView takes it as a new source.
                device_type.ItemsSource = new List<RegionRow>(RegionRowList);
            });
        }
        catch (Exception ex)
        {
            ToastUtil.Current.Error(ex.Message);
        }
    }

    /// <summary>Every node of the tree as its path of names joined by sep.</summary>
    private IEnumerable<string> DigLeveTreeGetList(List<BaseMenu> tree, string sep)
        => (tree ?? new List<BaseMenu>()).SelectMany(m => new[] { m.name }.Concat(DigLeveTreeGetList(m.children, sep).Select(c => m.name + sep + c)));

    private object LoadHaschildTemplate() => MenuLabel(true);

    private object LoadUnhaschildTemplate() => MenuLabel(false);

    private static Label MenuLabel(bool bold)
    {
        var label = new Label { TextColor = Colors.Black, FontAttributes = bold ? FontAttributes.Bold : FontAttributes.None, Padding = new Thickness(10, 6) };
        // The binding path is read from HaschildNameKey when the label is built, so a change to
        // that key affects only cells made afterwards.
        label.SetBinding(Label.TextProperty, GroupDataTemplateSelector.HaschildNameKey);
        return label;
    }

    private object LoadDeviceTemplate() => Tile("#32AC38");

    private object LoadGatewayPlcTemplate() => Tile("#3897F0");

    private object LoadIosCenterTemplate() => Tile("#32AC38");

    private static View Tile(string color)
    {
        var type = new Label { TextColor = Colors.White, HorizontalTextAlignment = TextAlignment.Center };
        type.SetBinding(Label.TextProperty, nameof(CollectionRow.type));
        var count = new Label { TextColor = Colors.White, HorizontalTextAlignment = TextAlignment.Center };
        // The count is shown with the unit, e.g. 3 gives "3台".
        count.SetBinding(Label.TextProperty, new Binding(nameof(CollectionRow.count), stringFormat: "{0}台"));
        return new Grid { Padding = 5, Children = { new VerticalStackLayout { BackgroundColor = ColorUtil.HexColor(color), Padding = new Thickness(5, 15), Spacing = 4, Children = { type, count } } } };
    }

    private object LoadGroupHeaderTemplate()
    {
        var label = new Label { TextColor = Colors.Black, FontAttributes = FontAttributes.Bold, Padding = new Thickness(10, 8) };
        // The header binds the section's RegionRow title name.
        label.SetBinding(Label.TextProperty, "title.name");
        return label;
    }
}
