/*
 * Two pages for one point. WorkInput shows the point's last known value at once, then asks the
 * server for a fresh one. WorkOutput sends the entry's trimmed text and, only after success, shows
 * it. Both update ConvRawValue on the model as well as the label, so other code holding the same
 * point sees the new value.
 */
using AgriIotMaui.Api;
using AgriIotMaui.Data.Models;
using AgriIotMaui.Utils;

namespace AgriIotMaui.Pages.BasePage
{
    /// <summary>A read point: its name, its current value from the server and its unit.</summary>
    public class WorkInput : ContentPage
    {
        readonly Label lblValue = new Label { FontSize = 28, TextColor = Color.FromArgb("#32AC38"), HorizontalOptions = LayoutOptions.Center };

        public WorkInput(ApiClient helper, IPointDataModel point)
        {
            Title = point.PointName;
            lblValue.Text = point.ConvRawValue;
            Content = new VerticalStackLayout
            {
                Padding = 20,
                Spacing = 10,
                Children =
                {
                    new Label { Text = point.PointName, FontSize = 16, TextColor = Colors.Black, HorizontalOptions = LayoutOptions.Center },
                    lblValue,
                    new Label { Text = point.Unit, FontSize = 14, TextColor = Colors.Gray, HorizontalOptions = LayoutOptions.Center }
                }
            };
            // This is an un-awaited async void call, so the constructor returns before the server
            // answers. Until then the page shows the value the model already had.
            Refresh(helper, point);
        }

        async void Refresh(ApiClient helper, IPointDataModel point)
        {
            var res = await helper.GetPointsValue(point.Id);
            // A non-zero status leaves the earlier value on screen and shows no message.
            if (res.Status == 0) lblValue.Text = point.ConvRawValue = res.Result;
        }
    }

    /// <summary>A point that takes a value: its current value, an entry for the new one and 确定 that writes it.</summary>
    public class WorkOutput : ContentPage
    {
        public WorkOutput(ApiClient helper, DigitalWriteDataModel point)
        {
            Title = point.PointName;
            var value = new Label { Text = point.ConvRawValue, FontSize = 28, TextColor = Color.FromArgb("#3897F0"), HorizontalOptions = LayoutOptions.Center };
            // The placeholder is only a hint: Min 0, Max 100 and Unit "%" give "0~100%".
            var entry = new Entry { Placeholder = $"{point.Min}~{point.Max}{point.Unit}", Keyboard = Keyboard.Numeric, HorizontalTextAlignment = TextAlignment.Center };
            var ok = new Button { Text = "确定", BackgroundColor = Color.FromArgb("#3897F0"), TextColor = Colors.White };
            ok.Clicked += async (s, e) =>
            {
                // Whitespace-only text counts as empty, so input such as "  " stops here before
                // any request is made.
                if (string.IsNullOrWhiteSpace(entry.Text))
                {
                    ToastUtil.Message("请输入数值");
                    return;
                }
                var res = await helper.SetPointValueAsync(point.Id, entry.Text.Trim());
                if (res.Status != 0)
                {
                    // Status -2 gets the login-timeout message; every other non-zero status gets
                    // the generic failure.
                    ToastUtil.Message(res.Status == -2 ? "登录超时，请重新登录" : "设置失败");
                    return;
                }
                // The same trimmed string that was sent is stored, so " 5 " is shown as "5".
                value.Text = point.ConvRawValue = entry.Text.Trim();
                ToastUtil.Message("设置成功");
            };
            Content = new VerticalStackLayout
            {
                Padding = 20,
                Spacing = 10,
                Children = { new Label { Text = point.PointName, FontSize = 16, TextColor = Colors.Black, HorizontalOptions = LayoutOptions.Center }, value, entry, ok }
            };
        }
    }
}
