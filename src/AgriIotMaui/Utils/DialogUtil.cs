/*
 * Shows prompts and alerts on the page the user sees, found anew for each call.
 */
namespace AgriIotMaui.Utils
{
    /// <summary>The app's dialogs, shown on the page the user sees.</summary>
    public class DialogUtil
    {
        public static DialogUtil Current { get; } = new DialogUtil();

        static Page Top
        {
            get
            {
                // The Shell's current page first, else the first window's page.
                var page = Shell.Current?.CurrentPage ?? Application.Current?.Windows.FirstOrDefault()?.Page;
                // An open modal sits above that page, so the last modal on its stack is used when
                // there is one.
                return page?.Navigation.ModalStack.LastOrDefault() ?? page;
            }
        }

        public Task<string> InputAsync(string message) => Top.DisplayPromptAsync("提示", message, "确定", "取消");

        public Task Info(string message) => Top.DisplayAlert("提示", message, "确定");

        public Task Warning(string message) => Top.DisplayAlert("警告", message, "确定");

        public Task HasError(string message) => Top.DisplayAlert("错误", message, "确定");
    }
}
