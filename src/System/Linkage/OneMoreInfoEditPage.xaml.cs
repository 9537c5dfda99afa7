/*
 * Edits the monitored points of one linkage rule that arrives through Shell navigation, then sends
 * the edited list back as a save command. On appearing, the page renumbers the rule's points and
 * reloads cached picker data from Preferences into the selected entry. It then builds an
 * EditPageCondition as the binding context and sets the inputs to single mode (A only) or
 * two-parameter mode (A and B). The picker, radio, add and delete handlers all share the
 * LinkagePoints collection and EditPkgBodys.DevicePointData, whose SelectPoint is -1 when nothing
 * is chosen. Saving copies A and B into every point, checks them and sends the command, going back
 * when the reply status is "1".
 */
using AgriIotMaui.Models;
using AgriIotMaui.Utils;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace AgriIotMaui.Pages.System.Linkage;

[QueryProperty(nameof(sItem), "sItem")]
public partial class OneMoreInfoEditPage : ContentPage
{
    /// <summary>
    /// Filled in by Shell from the "sItem" query parameter, so it is set before OnAppearing reads
    /// it; OnAppearing would throw on a null value.
    /// </summary>
    public SeriaLinkageCmdView sItem { get; set; }//选中的规则

    public ObservableCollection<ByteValue> GroupList { get; set; }
    
    /// <summary>
    /// Rebuilt on every appearance and used as the page's BindingContext, so XAML bindings resolve
    /// against it rather than against the page.
    /// </summary>
    public EditPageCondition EditPkgBodys { get; set; }//表格数据

    /// <summary>
    /// These are the operator choices. arrowSingle goes with single-threshold points and arrowAll with
    /// two-parameter points. The field arrow holds whichever set is active.
    /// </summary>
    public List<string> arrowGreaterLess = new List<string> { ">", "<" }; public List<string> arrowEquality = new List<string> { "=", " !=" };

    public List<string> arrowSingle = new List<string> { ">" };

    public List<string> arrowAll = new List<string> { ">", "<", "=", "!=" };

    public List<string> arrow = new List<string>();

    public List<string> ls_andor = new List<string>();//规则数组

    /// <summary>
    /// Cleared by the Confirm and Cancel handlers when they hide the popup overlay.
    /// </summary>
    public bool pop_enable = false;
    public OneMoreInfoEditPage()
    {
        InitializeComponent();

        // Single-threshold operators are the default until OnAppearing or a mode switch picks a
        // set.
        arrow = arrowSingle;

        ls_andor.Add("与");
        ls_andor.Add("或");
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        PageIsRuning = true;
        // This must run before EditPkgBodys is built. It indexes LinkagePoints by sItem.Index, so
        // LinkagePoints holds the program's points.
        LinkagePoints = sItem.LinkagePoints;
        NumberPoints();
        CacheTableData();
        entry_entryName.Text = sItem.Name;
        // DevicePointData is taken from the entry at sItem.Index after CacheTableData has replaced
        // it, so the picker reflects the cached selection.
        EditPkgBodys = new EditPageCondition()
        {
            Name = sItem.Name, Sid = sItem.Sid, StrLinkageLogic = sItem.StrLinkageLogic, ParamA = sItem.ParamA, ParamB = sItem.ParamB,
            DeviceName = sItem.DeviceName, DeviceCode = sItem.DeviceCode, PointName = sItem.PointName,
            LinkagePoints = LinkagePoints,
            DevicePointData = LinkagePoints[sItem.Index].DevicePointData,
        };
        

        BindingContext = EditPkgBodys;

        // int.Parse throws if MeasuringType is null or not an integer. A value of 1 gives single
        // mode with the "A >" label; any other number, such as 2, shows entry B as well.
        if (int.Parse(EditPkgBodys.DevicePointData.MeasuringType) == 1)
        {
            arrow = arrowSingle;
            lbl_entry_a.Text = "A >";
            lbl_entry_b.IsVisible= false;
            entry_b.IsVisible= false;
        }
        else
        {
            arrow = arrowAll;
            lbl_entry_a.Text = "A";
            lbl_entry_b.IsVisible= true;
            entry_b.IsVisible= true;
        }
        entry_a.IsVisible = true;
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
    }

    /// <summary>
    /// Confirm and Cancel do the same thing: they hide the three overlay layers and leave the data
    /// as it is.
    /// </summary>
    private void Entry_Confirm_Clicked(object sender, EventArgs e)
    {
        pop_enable = false;
        bgStack.IsVisible = false;
        groupStack.IsVisible = false;
        groupView.IsVisible = false;
    }
    private void Entry_Cancel_Clicked(object sender, EventArgs e)
    {
        pop_enable = false;
        bgStack.IsVisible = false;
        groupStack.IsVisible = false;
        groupView.IsVisible = false;
    }

    public void QueryDetails(ProgramInfo data)
    {
    }

    public void UpdateAfterFilterPoints(List<EditPageConditionMetroItem> list)
    {
        // A null or empty list leaves the current picker items and selection untouched.
        if (list == null || list.Count == 0)
            return;
        List<EditPageConditionMetroItem> dataList = EditPkgBodys.DevicePointData.SettiinRuleList.MetroItem;
        list.ForEach(item =>
        {
            // An item is marked checked only when it is already present in the current rule list.
            item.IsChecked = dataList.Contains(item);
        });

        // -1 means no point is selected. The first enabled item, if there is one, then becomes
        // the default selection, and its Index and DeviceCode are copied; with none it stays -1.
        if (EditPkgBodys.DevicePointData.SelectPoint == -1)
        {
            var defaultPoint = list.FirstOrDefault(item => item.IsEnabled);
            defaultPoint?.IsChecked = true;
            EditPkgBodys.DevicePointData.SelectPoint = defaultPoint?.Index ?? -1;
            EditPkgBodys.DevicePointData.DeviceCode = defaultPoint?.DeviceCode;
        }

        // The picker items are replaced by the filtered list, so MetroItem ends up holding exactly
        // the items passed in.
        EditPkgBodys.DevicePointData.SettiinRuleList.MetroItem.Clear();
        EditPkgBodys.DevicePointData.SettiinRuleList.MetroItem.AddRange(list);
    }

    //测点列表
    private ObservableCollection<SeriaLinkageCmdView> _linkagePoints = new ObservableCollection<SeriaLinkageCmdView>();
    public ObservableCollection<SeriaLinkageCmdView> LinkagePoints
    {
        get => _linkagePoints;
        // PropertyChanged is raised only when a different collection instance is assigned. Adds
        // and removes inside the collection are announced by ObservableCollection itself.
        set
        {
            if (_linkagePoints != value)
            {
                _linkagePoints = value;
                OnPropertyChanged();
            }
        }
    }


    private int _segmentSelectIndex;

    public int SegmentSelectIndex
    {
        get => _segmentSelectIndex;
        set
        {
            if (_segmentSelectIndex != value)
            {
                _segmentSelectIndex = value;
                OnPropertyChanged();
            }
        }
    }

    protected void UpdataDevicePointPopup(bool hasIndex = false)
    {
    }
    //获取缓存数据
    public void CacheTableData()
    {
        // Reads the picker data that was cached under this key. When the stored text deserializes
        // to null, a new empty DevicePointPopupData is used instead.
        string DevicePointDatastr = Preferences.Get("UpDataDevicePointData", "");
        DevicePointPopupData devicePointData = JsonConvert.DeserializeObject<DevicePointPopupData>(DevicePointDatastr) ?? new DevicePointPopupData();
        foreach (var item in devicePointData.SettiinRuleList.MetroItem)
        {
            // Marks as checked each cached item whose Id equals the ReferenceId of the rule's
            // current entry, so that point shows as taken.
            if (item.Id == LinkagePoints[sItem.Index].ReferenceId)
            {
                item.IsChecked = true;
            }
        }
        // This overwrites the entry's previous picker data. It is also reached from
        // AddCondition_Clicked, which reloads the cache on demand.
        LinkagePoints[sItem.Index].DevicePointData = devicePointData;
        UpdataDevicePointPopup();
    }

    /// <summary>
    /// 删除指定索引的测点
    /// </summary>
    /// <param name="Index"></param>
    private void remove_cell_Tapped(object sender, TappedEventArgs e)
    {
        // The tap parameter carries a position in LinkagePoints; RemoveAt throws if that position
        // is outside the list.
        int index = (int)e.Parameter;
        LinkagePoints.RemoveAt(index);
    }

    /// <summary>
    /// 页面已经在运行
    /// </summary>
    public bool PageIsRuning = false;

    /// <summary>
    /// 添加一个采集测点
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void AddPoint_Click(object sender, EventArgs e)
    {
        // Adding requires a picked point. The point used is the first checked picker item, which
        // BtnMetroItem_Clicked keeps as the only checked one.
        if (EditPkgBodys.DevicePointData.SelectPoint != -1)
        {
            //判断点位是否重复
            var deviceModel = EditPkgBodys.DevicePointData.SettiinRuleList.MetroItem.FirstOrDefault(x => x.IsChecked);
            // A point whose picker Id already appears as some entry's ReferenceId is refused with
            // a toast, so each picker item is added at most once.
            if (LinkagePoints.Any(p => p.ReferenceId == deviceModel.Id))
            {
                Toast.Make($"此测点{deviceModel.PointName}已经添加,请重新选择", ToastDuration.Long).Show();
                return;
            }

            // DeviceId joins the two names with a hyphen, so device "Pump" and point "Temp" give
            // "Pump-Temp". The new object must be assignable to SeriaLinkageCmdView to go into
            // LinkagePoints.
            var point = new EditPageCondition { DeviceId = deviceModel.DeviceName + "-" + deviceModel.PointName, DeviceName = deviceModel.DeviceName, DeviceCode = deviceModel.DeviceCode, PointName = deviceModel.PointName };
            point.ReferenceId = deviceModel.Id;
            point.PointType = deviceModel.PointType;
            point.MeasureType = deviceModel.MeasureType;
            point.DataLength = deviceModel.DataLength;
            point.CollectionType = 1;
            // Taking Count before Add makes the new Index equal the position it lands at, matching
            // what NumberPoints would assign.
            point.Index = LinkagePoints.Count;
            //表示是完整的采集测点信息
            LinkagePoints.Add(point);
        }
        else
        {
            Toast.Make($"请先选择一个测点", ToastDuration.Long).Show();
        }
    }

    /// <summary>
    /// 已经加载模板
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void CreateDynamicTemplate_Loaded(object sender, EventArgs e)
    {
        if (LinkagePoints == null || LinkagePoints.Count == 0) return;

        if (sender is StackLayout stackTemplate)
        {
            // Each row template carries its position in ClassId and is bound to the point at that
            // position, which relies on Index values staying in step with positions.
            stackTemplate.BindingContext = LinkagePoints[stackTemplate.ClassId.ToString().ToInt()];
        }
    }

    /// <summary>
    /// 删除指定的测点
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ImgBtnTowerPointDel_Clicked(object sender, TappedEventArgs e)
    {
        SeriaLinkageCmdView data = (SeriaLinkageCmdView)e.Parameter;

        // The selected point is unchecked before the entry is removed, so the picker no longer
        // shows it as taken and + asks for a point again. A point added with + holds no picker data.
        if (data.DevicePointData != null && data.DevicePointData.SelectPoint != -1)
        {
            //查找对应的数据
            var item = data.DevicePointData.SettiinRuleList.MetroItem.Find(x => x.Index == data.DevicePointData.SelectPoint);
            if (item != null)
            {
                item.IsChecked = false;
            }
            data.DevicePointData.SelectPoint = -1;
        }

        LinkagePoints.Remove(data);
        // Renumbering after the removal closes the gap, so the remaining rows' ClassId positions
        // match the list again.
        NumberPoints();
    }

    /// <summary>Each point's Index is its row's position, which the row's ClassId hands to CreateDynamicTemplate_Loaded.</summary>
    void NumberPoints()
    {
        for (int i = 0; i < LinkagePoints.Count; i++) LinkagePoints[i].Index = i;
    }

    void AddCondition_Clicked(object sender, EventArgs e)
    {
        CacheTableData();
    }
    void GroupRadio_CheckChe(object sender, CheckedChangedEventArgs e)
    {
        // LinkageLogicJudg follows the radio's checked state, so an uncheck event sets it to
        // false.
        EditPkgBodys.LinkageLogicJudg = e.Value;
    }

    protected void RadioButton_ChecklisterData(object sender, CheckedChangedEventArgs e)
    {
        // StyleId "1" selects the single-threshold mode. Any other button switches to the
        // two-parameter mode. The button being unchecked raises this too, and is passed over.
        if (!e.Value) return;
        if ((sender as RadioButton).StyleId == "1")
        {
            // Only the single-threshold branch sets LinkageLogicJudg; the two-parameter branch
            // leaves it as it was.
            EditPkgBodys.LinkageLogicJudg = e.Value;
            EditPkgBodys.DevicePointData.PointSettingType = 1;
            arrow = arrowSingle;
            lbl_entry_a.Text = "A >";
            lbl_entry_b.IsVisible = false;
            entry_b.IsVisible = false;
        }
        else
        {
            EditPkgBodys.DevicePointData.PointSettingType = 2;
            arrow = arrowAll;
            lbl_entry_a.Text = "A";
            lbl_entry_b.IsVisible = true;
            entry_b.IsVisible = true;
            
        }
    }

    private async void btnSave_Clicked(object sender, EventArgs e)
    {
        //验证数据已经填充 规则表达式+条件1 +条件2+删除自测点
        IList<SeriaLinkageCmdView> list = listview_points.ItemsSource as IList<SeriaLinkageCmdView>;

        // The list shown on screen is checked, not LinkagePoints, so saving needs at least one
        // displayed row.
        if (list == null || list.Count < 1)
        {
            Toast.Make("为空保存记录,请填充", ToastDuration.Long).Show();
            return;
        }

        // The page's collection becomes the rule's collection, so later edits on this page also
        // change sItem.
        sItem.LinkagePoints = LinkagePoints;
        //判断不是空的数据则更新
        foreach (var point in sItem.LinkagePoints)
        {
            // Every point gets the same A and B text. These copies are made before the checks
            // below, so sItem's points are already updated when a check stops the save.
            point.ParamA = entry_a.Text;
            point.ParamB = entry_b.Text;
        }

        if (string.IsNullOrEmpty(entry_a.Text))
        {
            Toast.Make("参数A不能为空,请填充", ToastDuration.Long).Show();
            return;
        }
        // Only the first point's MeasureType decides whether B is required; a value of 2 makes B
        // mandatory.
        if (LinkagePoints[0].MeasureType == 2)
        {
            if (string.IsNullOrEmpty(entry_b.Text))
            {
                Toast.Make("参数B不能为空,请填充", ToastDuration.Long).Show();
                return;
            }
        }

        DataParamEdit editModel = new DataParamEdit();
        editModel.ControlType = 18;
        editModel.Sid = sItem.Sid;//规则Id
        editModel.LinkagePoints = sItem.LinkagePoints;
        editModel.Name = EditPkgBodys.Name;
        // The request carries the rule's Sid, its edited name and the full point list, and the
        // reply's message is shown whatever its status.
        var senddata = SendCommandHelper.CreateDataOperationSendStr(editModel);
        var result = await SendCommandHelper.Send(senddata);
        Toast.Make(result.Msg, ToastDuration.Long).Show();
        // With any status other than "1" the page stays open, so the user can correct the data and
        // save again.
        if (result.Status == "1") await Shell.Current.GoToAsync("..");

    }

    void IbtnBack_Click(object sender, EventArgs e)
    {
        Shell.Current.GoToAsync("..");
    }

    private void BtnMetroItem_Clicked(object sender, EventArgs e)
    {
        if (sender is Button button)
        {
            var item = button.BindingContext as Models.EditPageConditionMetroItem;
            // Disabled picker items ignore taps and leave the current selection as it is.
            if (item.IsEnable)
            {
                // Every item is unchecked before the tapped one is checked, which keeps the picker
                // to a single selection that AddPoint_Click can read.
                foreach (var other in EditPkgBodys.DevicePointData.SettiinRuleList.MetroItem)
                {
                    other.IsChecked = false;
                }
                item.IsChecked = true;
                // The tapped item's Index and DeviceCode become the selection, which ends the -1
                // "nothing chosen" state that blocks adding.
                EditPkgBodys.DevicePointData.SelectPoint = item.Index;
                EditPkgBodys.DevicePointData.DeviceCode = item.DeviceCode;

                // A is shown on every pick; B and its label only for two-parameter points.
                entry_a.IsVisible = true;
                entry_b.IsVisible = item.MeasuringType != 1;
                if (item.MeasuringType == 1)
                {
                    arrow = arrowSingle;
                    lbl_entry_a.Text = "A >";
                    lbl_entry_b.IsVisible = false;
                }
                else
                {
                    arrow = arrowAll;
                    lbl_entry_a.Text = "A";
                    lbl_entry_b.IsVisible = true;
                }
            }
        }
    }
    //透明界面单击
    private void SlBackground_Tapped(object sender, TappedEventArgs e)
    {
        // Tapping the transparent background hides the overlay like Confirm and Cancel do, but
        // pop_enable is left unchanged.
        bgStack.IsVisible = false;
        groupStack.IsVisible = false;
        groupView.IsVisible = false;
    }
}
