using AgriIotMaui.Model;
using AgriIotMaui.Models.VO;

namespace AgriIotMaui.Pages.Alarm;

public partial class AlarmHistoryPage
{
    /// <summary>The page's alarm list.</summary>
    private CollectionView CollectionView => lvw_alarms;

    /// <summary>The list shows the alarms of the current page.</summary>
    private Task InitAlarmList()
    {
        lvw_alarms.ItemsSource = _alarms;
        return Task.CompletedTask;
    }

    /// <summary>Fills the category and level tables, and takes back what their selection pages choose.</summary>
    private Task InitForm()
    {
        AlarmCategorySource = AlarmDict.Categories;
        AlarmLevelSource = AlarmDict.Levels;
        MessagingCenter.Subscribe<AlarmCategorySelectionPage, string>(this, AlarmCategorySelectionPage.Message, (s, text) => entry_category.Text = text);
        MessagingCenter.Subscribe<AlarmLevelSelectionPage, string>(this, AlarmLevelSelectionPage.Message, (s, text) => entry_level.Text = text);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Clears the selection once the alarm's device page is open, so the same alarm can be chosen again on return.
    /// </summary>
    private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (e.CurrentSelection.Count > 0)
        {
            CollectionView.SelectedItem = null;
        }
    }
}
