using System.Collections;

namespace AgriIotMaui.Tests
{
    public partial class Driver
    {
        /// <summary>The items of a grouped items view, group by group.</summary>
        public static List<object> GroupedItems(ItemsView view)
            => (view.ItemsSource as IEnumerable)?.Cast<IEnumerable>().SelectMany(g => g.Cast<object>()).ToList() ?? new List<object>();

        /// <summary>What a person reads on the rows of a grouped list.</summary>
        public static List<string> GroupedTexts(ItemsView view)
            => GroupedItems(view).SelectMany(i => Ui.Texts(Ui.Realize(view, i))).ToList();

        /// <summary>Selects the first item of a grouped list that matches, as a tap on it would.</summary>
        public static void Pick<T>(SelectableItemsView view, Func<T, bool> match)
            => view.SelectedItem = GroupedItems(view).OfType<T>().First(match);

        /// <summary>Taps the image with that file (or its tappable container).</summary>
        public void TapImage(string file)
            => Ui.Tap(All<Image>().First(i => (i.Source as FileImageSource)?.File == file));
    }
}
