using System.Collections;

namespace AgriIotMaui.Pages.Home
{
    /// <summary>Picks the row template of an organisation tree: one for a node with children, one for a leaf.</summary>
    public partial class GroupDataTemplateSelector : DataTemplateSelector
    {
        /// <summary>The names of a node's text and children members.</summary>
        public static string HaschildNameKey { get; set; } = "name";
        public static string HaschildChildKey { get; set; } = "children";

        public DataTemplate HaschildTemplate { get; set; }
        public DataTemplate UnhaschildTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
            => HasChildren(item) ? HaschildTemplate : UnhaschildTemplate;

        public static bool HasChildren(object item)
        {
            var type = item?.GetType();
            var member = type?.GetProperty(HaschildChildKey) ?? type?.GetProperties().FirstOrDefault(p => string.Equals(p.Name, HaschildChildKey, StringComparison.OrdinalIgnoreCase));
            return member?.GetValue(item) is IEnumerable children && children.Cast<object>().Any();
        }
    }
}
