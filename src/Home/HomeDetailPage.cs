using AgriIotMaui.Model;
using AgriIotMaui.Models.VO;
using AgriIotMaui.Pages.Alarm;

namespace AgriIotMaui.Pages.Home
{
    /// <summary>
    /// A device's page, opened by route with Key (devEui), DevMon, DevType, Imei, Name, Alert, DeptName, DepartmentName
    /// and Back: the device's name and its points as the server has them. Opened from an alarm (Alarm), it also opens
    /// that alarm's record.
    /// </summary>
    public class HomeDetailPage : ContentPage, IQueryAttributable
    {
        readonly Label lbl_name = new() { FontSize = 18, FontAttributes = FontAttributes.Bold };
        readonly VerticalStackLayout points = new() { Spacing = 6 };
        readonly Button btn_alarm = new() { Text = "报警记录详情", IsVisible = false, BackgroundColor = Color.FromArgb("#32AC38"), TextColor = Colors.White };
        Alarms alarm;

        public HomeDetailPage()
        {
            Title = "设备详情";
            btn_alarm.Clicked += async (s, e) => await Navigation.PushAsync(new AlarmRecordDetailPage(AlarmRecordVO.From(alarm)));
            Content = new ScrollView { Content = new VerticalStackLayout { Padding = new Thickness(15), Spacing = 12, Children = { lbl_name, btn_alarm, points } } };
        }

        public async void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            string name = query.TryGetValue("Name", out var n) ? $"{n}" : "";
            lbl_name.Text = name;
            alarm = query.TryGetValue("Alarm", out var a) ? a as Alarms : null;
            btn_alarm.IsVisible = alarm != null && query.TryGetValue("Alert", out var alert) && $"{alert}" == "true";
            var res = await App.ApiClient.GetPointAsync(name);
            if (res.Status != 0)
            {
                await DisplayAlert("提示", $"获取设备测点失败 {res.Msg}", "确定");
                return;
            }
            points.Children.Clear();
            foreach (var p in res.Result.Where(p => p.DeviceName == name))
                points.Children.Add(new Label { Text = $"{p.Name}：{p.Value}{p.Unit}" });
            if (points.Children.Count == 0) points.Children.Add(new Label { Text = "暂无测点数据", TextColor = Colors.Gray });
        }
    }
}
