using AgriIotMaui.Model;

namespace AgriIotMaui.Pages.System.Trigger
{
    public partial class TriggerDetailPage
    {
        /// <summary>The rule the page shows and saves.</summary>
        Rule rule;

        /// <summary>The alarm levels a rule can have.</summary>
        readonly List<Constants.AlarmLevel> b_levelList = Constants.AlarmLevels;

        /// <summary>报警级别: offers the levels by name.</summary>
        private async void drapdownLevel_openPickerEvent(object sender, TappedEventArgs e)
        {
            var chosen = await DisplayActionSheet("报警级别", "取消", null, b_levelList.Select(l => l.Name).ToArray());
            if (b_levelList.Any(l => l.Name == chosen)) lbl_Level.Text = chosen;
        }
    }
}
