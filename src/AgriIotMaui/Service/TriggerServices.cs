using AgriIotMaui.Entity;
using AgriIotMaui.Pages.System;
using CommunityToolkit.Maui.Alerts;
using Newtonsoft.Json.Linq;

namespace AgriIotMaui.Service
{
    /// <summary>Data the signed-in user's pages share: organisations and alarm contacts (loaded from the server).</summary>
    public static class GlobalData
    {
        public static List<OrgEntity> OrgData { get; set; } = new List<OrgEntity>();
        public static List<RoleEntity> TriggerAlert { get; set; } = new List<RoleEntity>();

        /// <summary>Reads both from the server.</summary>
        public static async Task LoadAsync()
        {
            OrgData = await Util.GetData<List<OrgEntity>>(Constants.objCommands.orgList);
            TriggerAlert = await Util.GetData<List<RoleEntity>>(Constants.objCommands.contactList);
        }
    }

    public static class LocalApiHelper
    {
        /// <summary>Builds a command's JSON: {"root": {key: value, ...}}.</summary>
        public static string CommandCreateFormartString(string root, List<CommandParam> commandParams)
        {
            var body = new JObject();
            foreach (var p in commandParams) body[p.Key] = p.Value == null ? JValue.CreateNull() : JToken.FromObject(p.Value);
            return new JObject { [root] = body }.ToString(Newtonsoft.Json.Formatting.None);
        }
    }

    public static class CommonUtils
    {
        /// <summary>True when a field is unfilled: an entry without text, a picker label showing nothing chosen.
        /// With onlyVisible, hidden fields are not checked.</summary>
        public static bool ValidateParams(bool onlyVisible, params View[] views)
        {
            foreach (var view in views)
            {
                if (onlyVisible && !view.IsVisible) continue;
                var value = view is InputView input ? input.Text : (view as Label)?.Text is string text && text != "请选择" ? text : null;
                if (string.IsNullOrWhiteSpace(value)) return true;
            }
            return false;
        }
    }

    public static class UiUtils
    {
        public static void ShowToast(string message) => Toast.Make(message).Show();
    }

    public static class TextAlignmentHelper
    {
        public static TextAlignment GetTextAlignment(int value) => value switch
        {
            1 => TextAlignment.Start,
            2 => TextAlignment.End,
            _ => TextAlignment.Center
        };
    }
}
