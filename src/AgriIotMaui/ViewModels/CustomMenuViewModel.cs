using AgriIotMaui.Pages.Device.WaterFertilizerTZ.Common;

namespace AgriIotMaui.ViewModels
{
    /// <summary>A device menu entry and the page it opens.</summary>
    public class MenuListViewItem
    {
        public string Name { get; set; }
        public Type TargetType { get; set; }

        public static Page ObtainMenuItem(MenuListViewItem item) => (Page)Activator.CreateInstance(item.TargetType);

        public static Page ObtainMenuItem(MenuListViewItem item, object parameter) => (Page)Activator.CreateInstance(item.TargetType, parameter);
    }

    /// <summary>The device menus the signed-in user has.</summary>
    public class CustomMenuViewModel
    {
        public static readonly MenuListViewItem[] AllItems =
        {
            new MenuListViewItem { Name = "手动开阀", TargetType = typeof(TerminalControlPage) },
            new MenuListViewItem { Name = "查看设备流量", TargetType = typeof(FlashListPage) }
        };

        /// <summary>The user's menu names, as the server gives them.</summary>
        public static List<string> UserMenus { get; set; } = new();

        public IEnumerable<MenuListViewItem> MenuViewItems => AllItems.Where(m => UserMenus.Contains(m.Name));
    }
}
