namespace AgriIotMaui.Pages.Home.Basic
{
    /// <summary>Dialogs the device pages share.</summary>
    public class NormalFunction
    {
        /// <summary>Asks on page; callback gets true when ok was chosen.</summary>
        public async void ShowMenu(Page page, string title, string msg, string ok, string cancel, Action<bool> callback)
            => callback(await page.DisplayAlert(title, msg, ok, cancel));
    }

    /// <summary>A button of a device page's popup.</summary>
    public class MyButton : Button
    {
    }
}
