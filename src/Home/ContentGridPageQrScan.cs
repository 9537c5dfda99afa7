namespace AgriIotMaui.Pages.Home
{
    /// <summary>The organisations as path names, to pick from.</summary>
    public class ContentGridPageQrScan : ContentView
    {
        public ContentGridPageQrScan(Dictionary<string, object> param, IEnumerable<string> items)
        {
            Content = new CollectionView { ItemsSource = items.ToList(), SelectionMode = SelectionMode.Single };
        }
    }
}
