/*
 * Builds a new linkage program. The constructor fills the organisation picker from
 * GlobalData.OrgData and wires callbacks for all three pickers. OnAppearing loads the points with
 * one pointList request and enables saving. The save handler checks the fields in a fixed order,
 * puts the same A/B values and measure type on the program and on every controlled point, and
 * posts the result with linkageAdd. The trigger picker sets triggerPoint and the control picker
 * adds to LinkagePoints; save reads both.
 */
using System.Collections.ObjectModel;
using AgriIotMaui.Entity;
using AgriIotMaui.Models;
using AgriIotMaui.Service;
using Newtonsoft.Json;

namespace AgriIotMaui.Pages.System.Linkage;

/// <summary>
/// 添加联动控制: organisation, name, logic, trigger point with its A/B values, the points it controls.
/// </summary>
public partial class AddOneMorePage : ContentPage
{
    /// <summary>The controlled points (测点列表).</summary>
    public ObservableCollection<SeriaLinkageCmdView> LinkagePoints { get; } = new ObservableCollection<SeriaLinkageCmdView>();

    /// <summary>
    /// Each picker is opened by giving it focus from the matching tap handler.
    /// </summary>
    readonly DynamicPicker dropdownControl = new DynamicPicker("所属组织");
    readonly DynamicPicker drapdownDevicePoint = new DynamicPicker("触发设备");
    readonly DynamicPicker drapdownPoint = new DynamicPicker("控制测点");

    /// <summary>The linkage logics; 介于 needs A and B.</summary>
    readonly List<string> logics = new List<string> { ">", "<", "=", "!=", "介于" };

    /// <summary>
    /// Holds the chosen trigger item, whose fields are read by name (point_id, pointName and so
    /// on). It is null until chosen, and save checks for that.
    /// </summary>
    dynamic triggerPoint;

    public AddOneMorePage()
    {
        InitializeComponent();
        BindingContext = this;
        // Only organisations with org_depth below 5 are offered, each turned into an id/pid/name
        // tree node.
        dropdownControl.ItemSource = (from o in GlobalData.OrgData where o.org_depth < 5 select new Ztree_Data { id = o.org_id, pid = o.org_parent_id, name = o.org_name }).ToList();
        dropdownControl.SetItemsSource();
        PickerHelper.CreateDynamicPicker(dropdownControl, this, Content.Height, (value) =>
        {
            // The organisation's name goes in Text and its id in StyleId; save sends StyleId as
            // OrgId.
            drapdownControl.Text = value.name.ToString();
            drapdownControl.StyleId = value.id.ToString();
        });
        PickerHelper.CreateDynamicPicker(drapdownDevicePoint, this, Content.Height, (value) =>
        {
            triggerPoint = value;
            lbl_DeviePoint.Text = value.pointName.ToString();
            lbl_DeviePoint.StyleId = value.point_id.ToString();
        });
        PickerHelper.CreateDynamicPicker(drapdownPoint, this, Content.Height, (value) =>
        {
            int id = value.point_id;
            // A point already in the list, matched by point_id, is rejected with a toast and the
            // list is left as it is.
            if (LinkagePoints.Any(p => p.ReferenceId == id))
            {
                UiUtils.ShowToast($"此测点{value.PointName}已经添加,请重新选择");
                return;
            }
            LinkagePoints.Add(new SeriaLinkageCmdView { ReferenceId = id, DeviceId = value.pointName, DeviceName = value.DeviceName, DeviceCode = value.DeviceCode, PointName = value.PointName });
        });
    }

    /// <summary>Fills the point pickers (any point triggers, writable points are controlled); the page can then save.</summary>
    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // One request feeds both pickers: each row becomes a picker item with five named fields,
        // plus a Writable flag that is true when RwMode is 1.
        var points = (await Util.GetData_Jarray(Constants.objCommands.pointList)).Select(p => (Item: DynamicPicker.Item(
            ("pointName", p.GetProperty("pointName").GetString()), ("point_id", p.GetProperty("point_id").GetInt32()),
            ("PointName", p.GetProperty("PointName").GetString()), ("DeviceName", p.GetProperty("DeviceName").GetString()),
            ("DeviceCode", p.GetProperty("DeviceCode").GetString())), Writable: p.GetProperty("RwMode").GetInt32() == 1)).ToList();
        drapdownDevicePoint.ItemSource = points.Select(p => p.Item).ToList();
        drapdownDevicePoint.SetItemsSource();
        drapdownPoint.ItemSource = points.Where(p => p.Writable).Select(p => p.Item).ToList();
        drapdownPoint.SetItemsSource();
        // Saving is enabled only after both point lists are filled.
        btnSave.IsEnabled = true;
    }

    private void IbtnBack_Click(object sender, TappedEventArgs e) => Navigation.PopAsync();

    private void dropdownControl_openPickerEvent(object sender, TappedEventArgs e) => dropdownControl.Focus();

    private void dropdownDevicePoint_openPickerEvent(object sender, TappedEventArgs e) => drapdownDevicePoint.Focus();

    private void AddPoint_Click(object sender, EventArgs e) => drapdownPoint.Focus();

    /// <summary>联动逻辑: the chosen operator shows the A entry, and B for 介于.</summary>
    private async void drapdownLinkage_openPickerEvent(object sender, TappedEventArgs e)
    {
        var logic = await DisplayActionSheet("联动逻辑", "取消", null, logics.ToArray());
        // Ignores the cancel text and the null a dismissed sheet returns.
        if (!logics.Contains(logic)) return;
        lbl_Linkage.Text = logic;
        bool between = logic == "介于";
        // For example, < gives the label "A <", while 介于 gives "A =" and also shows B for the
        // upper value.
        lbl_entry_a.Text = between ? "A =" : "A " + logic;
        entry_a.IsVisible = true;
        // Picking a different logic after 介于 hides B again.
        lbl_entry_b.IsVisible = entry_b.IsVisible = between;
    }

    private void DeletePoint_Click(object sender, EventArgs e)
    {
        // Each row's BindingContext is its point, so the delete button removes its own row.
        if ((sender as BindableObject)?.BindingContext is SeriaLinkageCmdView point) LinkagePoints.Remove(point);
    }

    private async void BtnSave_Clicked(object sender, EventArgs e)
    {
        bool between = lbl_Linkage.Text == "介于";
        // The first failing check sets the message, and null means every check passed; a true
        // result from ValidateParams gives 请选择所属组织.
        string message = CommonUtils.ValidateParams(false, drapdownControl) ? "请选择所属组织"
            : string.IsNullOrWhiteSpace(lbl_entryName.Text) ? "请输入程序名称"
            : string.IsNullOrEmpty(lbl_Linkage.Text) ? "请选择联动逻辑"
            : triggerPoint == null ? "请选择触发设备"
            : string.IsNullOrEmpty(entry_a.Text) ? "参数A不能为空,请填充"
            : between && string.IsNullOrEmpty(entry_b.Text) ? "参数B不能为空,请填充"
            : LinkagePoints.Count == 0 ? "为空保存记录,请填充" : null;
        if (message != null)
        {
            UiUtils.ShowToast(message);
            return;
        }
        // 介于 sends measure type 2; every other logic sends 1.
        int measureType = between ? 2 : 1;
        foreach (var point in LinkagePoints)
        {
            point.ParamA = entry_a.Text;
            // Outside 介于, B is sent as empty so text left in a hidden B entry is not sent.
            point.ParamB = between ? entry_b.Text : "";
            point.MeasureType = measureType;
        }
        var program = new SeriaLinkageCmdView
        {
            Name = lbl_entryName.Text, OrgId = drapdownControl.StyleId, StrLinkageLogic = lbl_Linkage.Text, ReferenceId = triggerPoint.point_id,
            DeviceName = triggerPoint.DeviceName, DeviceCode = triggerPoint.DeviceCode, PointName = triggerPoint.PointName,
            ParamA = entry_a.Text, ParamB = between ? entry_b.Text : "", MeasureType = measureType, LinkagePoints = LinkagePoints
        };
        var result = await Util.GetData<ApiResultSuccessEntity>(Constants.objCommands.linkageAdd, JsonConvert.SerializeObject(program));
        UiUtils.ShowToast(result.Msg);
        // Success is the string status "1"; the page then returns to the list, which reloads when
        // it appears.
        if (result.Status == "1") await Navigation.PopAsync();
    }
}
