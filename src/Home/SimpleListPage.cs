namespace AgriIotMaui.Pages.Home
{
    /// <summary>A popup's plain list, as AddOneMorePage's popup templates name it.</summary>
    public class SimpleListPage : ContentView
    {
    }
}
