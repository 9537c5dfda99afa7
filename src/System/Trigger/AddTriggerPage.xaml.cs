/*
 * Builds the page for adding an alert trigger. The constructor fills the condition picker from a
 * server list, the organisation picker from GlobalData.OrgData and the contact list from
 * GlobalData.TriggerAlert, then wires four pickers. Each picker callback writes the shown name
 * into a label's Text and the chosen id or value into its StyleId. Picking a condition rebuilds
 * the value rows in stack_value. Saving reads those StyleIds, texts and row entries into a command
 * string, and AddTriggerNodify validates the fields before posting and closes the page on success.
 */
using AgriIotMaui.Entity;
using AgriIotMaui.Pages.Home;
using AgriIotMaui.Service;
using AgriIotMaui.Views;

namespace AgriIotMaui.Pages.System.Trigger;

public partial class AddTriggerPage : ContentPage
{
	/// <summary>
	/// 预警设置添加
	/// </summary>
	public AddTriggerPage()
	{

		// The controls named below only exist once the XAML is loaded, so this call has to come
		// first.
		InitializeComponent();

        #region 预警设设置
        ///设置预警设备
        InitTriggerData();
        ///设置显示组织信息
        InitOrgInfo();

        ///设置触发条件时触发类型选择
        PickerHelper.CreateDynamicPicker(dropdownControl, this, Content.Height, (value) =>
        {
            // Callbacks get a dynamic item and ignore null, so the label keeps its last choice.
            // Here the organisation picker's choice is written to drapdownControl, whose StyleId
            // is sent as Org_ID on save.
            if (value != null)
            {
                drapdownControl.Text = value.name.ToString();
                drapdownControl.StyleId = value.id.ToString();
                drapdownControl.TextColor = Colors.Black;
            }
        });

        ///设置触发条件显示
        PickerHelper.CreateDynamicPicker(drapdownCondition, this, Content.Height, (value) =>
        {
            if (value != null)
            {
                lbl_Condition.Text = value.name.ToString();
                lbl_Condition.StyleId = value.value.ToString();
                stack_value.Padding = new Thickness(10, 0);
                lbl_Condition.TextColor = Colors.Black;
                // Looks up how many value rows the chosen operator needs; an unmatched value gives
                // 0 and leaves stack_value empty.
                var rowCount = (from c in Constants.ConditionalOperators where value.value.ToString() == c.value select c.showIndex).FirstOrDefault();
                // Old rows are cleared so switching conditions never leaves rows from the previous
                // operator.
                stack_value.Children.Clear();
                for (int i = 0; i < rowCount; i++)
                {
                    // Row labels read A=, B=, C=…, and once a device point is chosen they carry
                    // its id, for example A=[17].
                    var _label = new Label() { Text = ConvertToUpperLetter(i + 1) + (string.IsNullOrEmpty(lbl_DevicePoint.Text) ? "=" : "=[" + lbl_DevicePoint.StyleId + "]"), TextColor = Colors.Black, HorizontalTextAlignment = TextAlignment.Start, VerticalTextAlignment = TextAlignmentHelper.GetTextAlignment(0), };
                    var _clearEntry = new ClearEntry { IsVisible = false, Placeholder = "请输入值", HorizontalTextAlignment = TextAlignment.Center, Margin = new Thickness(0, 5), FontSize = 12, PlaceholderColor = Colors.LightGray, TextColor = Colors.Black, VerticalOptions = LayoutOptions.Center };
                    // Only the third row (i == 2) gets a time prefix and a visible numeric entry;
                    // the entries in the other rows stay hidden.
                    if (i == 2)
                    {
                        _label.Text = ",时间" + _label.Text;
                        _clearEntry.Keyboard = Keyboard.Numeric;
                        _clearEntry.IsVisible = true;
                        _clearEntry.WidthRequest = 100;
                    }
                    Grid grid = new Grid
                    {
                        ColumnDefinitions = {
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = GridLength.Auto },
                        new ColumnDefinition { Width = new GridLength(80) },
                        new ColumnDefinition { Width = GridLength.Auto},
                        new ColumnDefinition { Width = new GridLength(80) }
                    }
                    };
                    grid.SetValue(Grid.RowProperty, grid.Children.Count / 3);
                    grid.Children.Add(_label);
                    grid.Children.Add(_clearEntry);
                    Grid.SetColumn(_clearEntry, 1);
                    // Each row is its own grid with the label in column 0 and the entry in column
                    // 1, which is the layout BtnSave_Clicked relies on.
                    stack_value.Children.Add(grid);
                }
            }
        });

        ///设置设备时触发类型选择
        PickerHelper.CreateDynamicPicker(drapdownDevicePoint, this, Content.Height, (value) =>
      {
          if (value != null)
          {
              // The point id in StyleId is what later rows show in brackets and what is sent as
              // Device_ID.
              lbl_DevicePoint.Text = value.pointName.ToString();
              lbl_DevicePoint.StyleId = value.point_id.ToString();
              lbl_DevicePoint.TextColor = Colors.Black;
          }
      });

        ///设置警报类型
        PickerHelper.CreateDynamicPicker(drapdownLevel, this, Content.Height, (value) =>
        {
            if (value != null)
            {
                lbl_Level.Text = value.name.ToString();
                lbl_Level.StyleId = value.value.ToString();
                lbl_Level.TextColor = Colors.Black;
            }
        });
        ///设置报警信息
        InitAlertInfo();
        #endregion
    }

    private string ConvertToUpperLetter(int i)
    {
        // Maps 1 to A and 26 to Z, and wraps so that 27 becomes A again; callers pass a row index
        // plus one.
        int offset = (i - 1) % 26;
        return ((char)('A' + offset)).ToString();
    }

    private void InitAlertInfo()
    {
        
        // The selector's static keys and data are assigned before its conversion method builds the
        // list source.
        lvw_liaison.ItemTemplate = Resources["groupDatalateSelector"] as DataTemplate;
        GroupDataTemplateSelector.HaschildNameKey = "Name";
        GroupDataTemplateSelector.HaschildChildKey = "Items";
        GroupDataTemplateSelector.HashUserIdData = GlobalData.TriggerAlert;
        //没有发展人,直接转成通讯人
        lvw_liaison.ItemsSource = GroupDataTemplateSelector.ConvertRoleEntityItemsSourceData();
    }

    private void InitOrgInfo() {
        // Only organisations with depth below 5 are offered, mapped into id and parent-id nodes so
        // the picker can show them as a tree.
        dropdownControl.ItemSource = (from o in GlobalData.OrgData where o.org_depth < 5 select new Ztree_Data { id = o.org_id, pid = o.org_parent_id, name = o.org_name }).ToList();
        dropdownControl.SetItemsSource();
    }

    /// <summary>
    /// 初始化触发条件选择器
    /// </summary>
    private async void InitTriggerData()
    {
        // This runs as async void from the constructor without being awaited, so the condition
        // picker is filled only after the request returns.
        var values = await Util.GetData_Jarray(Constants.objCommands.taskList);
        Dictionary<string, dynamic> keyValuePairs = new Dictionary<string, dynamic>();
        ///解析(设备触发时间,设备触发值,设备触发状态，设备触发开关量)
        foreach (var value in values)
        {
            // Keys are the condition values and entries are the shown names; Dictionary.Add throws
            // if the server repeats a value.
            keyValuePairs.Add(value.GetProperty("value").ToString(), value.GetProperty("name").ToString());
        }
        drapdownCondition.ItemSource = keyValuePairs;
        drapdownCondition.SetItemsSource();
    }

    /// <summary>
    /// 返回页面
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void IbtnBack_Click(object sender, TappedEventArgs e)
	{
		Navigation.PopAsync();
	}

	/// <summary>
	/// 组织选择
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void dropdownControl_openPickerEvent(object sender, TappedEventArgs e)
	{
		dropdownControl.Focus();
	}

	/// <summary>
    /// 设备预警的保存
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private async void BtnSave_Clicked(object sender, EventArgs e)
	{
        // The picker labels keep the selected ids in StyleId, and the shown names are kept in
        // Text; an unset one goes as null and the check below refuses it.
        List<CommandParam> commandParams = new List<CommandParam>() {
                CommandParam.Create("Org_ID", drapdownControl.StyleId),
                CommandParam.Create("Name", lbl_entryName.Text),
                CommandParam.Create("Type", lbl_Condition.StyleId),
                CommandParam.Create("Device_ID", lbl_DevicePoint.StyleId),
                CommandParam.Create("Exec_Level", lbl_Level.StyleId),
                CommandParam.Create("Describe",lbl_alert_content.Text),
                CommandParam.Create("Message",check_mesg.IsChecked)
        };
        // Adds one parameter per value row named by its position, so row 0 goes as A and row 2 as
        // C, hidden entries included.
        if (stack_value.Children.Count > 0)
        {
            for (int i = 0; i < stack_value.Children.Count; i++)
            {
                var child = stack_value.Children[i] as Grid;
                // Rows not shaped as a grid with a ClearEntry in slot 1 are skipped, but their
                // position still uses up a letter.
                if (child == null || child.Children.Count < 2 || child.Children[1] is not ClearEntry entry)
                    continue;
                commandParams.Add(CommandParam.Create(ConvertToUpperLetter(i + 1), entry.Text));
            }
        }
        // The command is built before any validation; the checks happen in AddTriggerNodify.
        string jsonData = LocalApiHelper.CommandCreateFormartString("cmd", commandParams);
        await AddTriggerNodify(jsonData);
    }

    /// <summary>
    /// 警报设置相关的通知
    /// </summary>
    public static string alertMsg;
    /// <summary>
    /// 预警设置添加请求
    /// </summary>
    /// <param name="jsonContent"></param>
    public async Task AddTriggerNodify(string jsonContent)
	{
        // A true result from either check stops the request and shows a toast; the pickers and
        // name are checked with false, entry_a and entry_b with true.
        if (CommonUtils.ValidateParams(false, drapdownControl, lbl_Level, lbl_Condition, lbl_DevicePoint, lbl_entryName) ||CommonUtils.ValidateParams(true, entry_a,entry_b))
        {
            UiUtils.ShowToast("当前预警无报警条件，请设置");
            return;
        }
		var resultMsg = await Util.GetData<ApiResultSuccessEntity>(Constants.objCommands.taskAdd, jsonContent);
		UiUtils.ShowToast(resultMsg.Msg);
        // A status of "1" counts as success and closes the page; otherwise the page stays open
        // with the server message shown.
        if (resultMsg.Status == "1")
        {
            await Navigation.PopAsync();
        }
	}
}
