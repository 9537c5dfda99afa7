namespace AgriIotMaui
{
    /// <summary>The app's one loading state: a page that starts loading brings it to the front.</summary>
    public class Loading
    {
        public static Loading Instance { get; } = new Loading();

        public bool IsShown { get; private set; }

        public void BringToFront() => IsShown = true;
    }
}
