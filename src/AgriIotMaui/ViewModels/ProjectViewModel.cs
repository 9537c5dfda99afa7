using AgriIotMaui.Bean;
using AgriIotMaui.Utils;

namespace AgriIotMaui.ViewModels
{
    public class ProjectViewModel
    {
        /// <summary>Makes that group the chosen one.</summary>
        public static void HandleGroup(string name, string id) => SettingUtil.SelectedGroup = new BaseMenu { id = id, name = name };
    }
}
