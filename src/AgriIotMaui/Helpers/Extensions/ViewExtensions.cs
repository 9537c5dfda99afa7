/*
 * Extension methods that set a binding or an attached Grid position on a view and return that same
 * view, so a code-built view can be configured in one chained expression.
 */
namespace AgriIotMaui.Helpers.Extensions
{
    /// <summary>Fluent helpers for code-built views: bind a property, place a view in a grid cell.</summary>
    public static class ViewExtensions
    {
        public static T Bind<T>(this T view, BindableProperty property, string path) where T : BindableObject
        {
            view.SetBinding(property, path);
            return view;
        }

        /// <summary>
        /// Each returns the view it was given, so calls chain, as in label.Row(1).Column(2).
        /// </summary>
        public static T Row<T>(this T view, int row) where T : BindableObject { Grid.SetRow(view, row); return view; }
        public static T Column<T>(this T view, int column) where T : BindableObject { Grid.SetColumn(view, column); return view; }
        public static T RowSpan<T>(this T view, int span) where T : BindableObject { Grid.SetRowSpan(view, span); return view; }
        public static T ColumnSpan<T>(this T view, int span) where T : BindableObject { Grid.SetColumnSpan(view, span); return view; }
    }
}
