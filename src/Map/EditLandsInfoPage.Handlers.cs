/*
 * Handles the land edit page. The constructor keeps its own copy of the land and fills the
 * organisation, type and colour labels. Three pickers open modally through OpenPicker and write
 * the chosen values into the labels and the copy. Save checks the name, copies the type and colour
 * labels onto the copy, sends it with UpdateLand and goes back on success. Organisation data is
 * fetched when that picker is first opened and kept in listGroupDtos.
 */
using System.Text.Json;
using AgriIotMaui.Model.WaterFertilizerTZ;
using AgriIotMaui.Models;
using AgriIotMaui.Models.Dtos;
using AgriIotMaui.Net;
using AgriIotMaui.Views;
using CommunityToolkit.Maui.Alerts;
using Microsoft.AspNetCore.Components.WebView.Maui;

namespace AgriIotMaui.Pages.Map;

public partial class EditLandsInfoPage
{
    readonly AgriIotApiClient agriIotApiClient = new AgriIotApiClient();
    readonly LandInfo land;
    /// <summary>
    /// Stays null until the organisation picker first loads data successfully; after that it is
    /// reused.
    /// </summary>
    List<GroupDto> listGroupDtos;

    RootComponent rootComponent;
    Label drapdownControl;
    Label lbl_LandType;
    Label lbl_LandColor;
    ClearEntry entry_name;
    ClearEntry entry_type;
    ClearEntry entry_crop;
    ClearEntry entry_variety;
    ClearEntry entry_water;
    ClearEntry entry_downdamp;
    ClearEntry entry_updamp;
    ClearEntry entry_area;
    ClearEntry entry_user;
    ClearEntry entry_lastYield;
    ClearEntry entry_orderno;

    /// <summary>Edits a copy of the land; the server gets it on save.</summary>
    public EditLandsInfoPage(LandInfo land) : this()
    {
        // The JSON round trip makes a separate object, so edits never touch the caller's list item
        // unless they are saved.
        this.land = JsonSerializer.Deserialize<LandInfo>(JsonSerializer.Serialize(land));
        BindingContext = this.land;
        drapdownControl.Text = string.IsNullOrEmpty(land.PartName) ? "请选择" : land.PartName;
        lbl_LandType.Text = land.LandType;
        lbl_LandColor.Text = land.LandColor;
    }

    static void ShowToast(string text) => Toast.Make(text).Show();

    Task OpenPicker(object sender, View picker) => Navigation.PushModalAsync(new Vogadateform(picker) { AnchorView = (View)sender });

    private async void IbtnBack_Click(object sender, TappedEventArgs e) => await Navigation.PopAsync();

    private async void AddLandSave_Tapped(object sender, EventArgs e)
    {
        // Checks the copy's Name, not an entry's text.
        if (string.IsNullOrEmpty(land.Name))
        {
            ShowToast("请填写地块名称");
            return;
        }
        // The pickers only write the labels, so type and colour are copied onto the land just
        // before it is sent.
        land.LandType = lbl_LandType.Text;
        land.LandColor = lbl_LandColor.Text;
        // The loading view stays up while UpdateLand runs and is removed before the toast appears.
        await Navigation.PushModalAsync(new LoadingView());
        var response = await agriIotApiClient.UpdateLand(land);
        await PageExtensions.PopdialogAync();
        // A null response counts as failure; otherwise the server's message is shown whether or
        // not it succeeded.
        ShowToast(response == null ? "修改地块失败" : response.message);
        // Only a successful save goes back; LandPage reloads its list when it appears again.
        if (response?.success == true) await Navigation.PopAsync();
    }

    /// <summary>
    /// If the request fails the field stays null, so the next open tries again. Example: root A
    /// with children B and C gives [A, B, C]; deeper levels are left out.
    /// </summary>
    private async void dropdownControl_openPickerEvent(object sender, TappedEventArgs e)
    {
        // Roots and their direct children, as the add page lists them.
        listGroupDtos ??= (await agriIotApiClient.GetUserGroup(MauiProgram.userInfos.orgId, MauiProgram.userInfos.userId))
            ?.SelectMany(g => g.children.Prepend(g)).ToList();
        if (listGroupDtos == null || listGroupDtos.Count == 0)
        {
            ShowToast("暂未获取到组织数据");
            return;
        }
        await OpenPicker(sender, new GroupChooseControl
        {
            DataSource = listGroupDtos,
            GetText = m => m.orgName,
            GetName = m => m.userName,
            CloseCallBack = (key, text) =>
            {
                drapdownControl.Text = text;
                // Choosing an organisation also sets the land's user, and shows that user's name
                // in entry_user.
                land.PartBe = key.showById;
                land.PartName = text;
                land.UserId = key.userId;
                entry_user.Text = key.userName;
                return true;
            }
        });
    }

    private async void dropdownLandType_openPickerEvent(object sender, TappedEventArgs e)
    {
        await OpenPicker(sender, new DropdownControl
        {
            DataSource = new[] { "大田", "温室", "果园", "菜地", "茶园" }.Select(t => new MyDatas { estVarss = t }),
            GetText = m => m.estVarss,
            CloseCallBack = (key, text) => { lbl_LandType.Text = text; return true; }
        });
    }

    private async void dropdownLandColor_openPickerEvent(object sender, TappedEventArgs e)
    {
        // The picker shows the colour's name; the label and the land keep its hex code.
        var colors = "#9ACD32 黄绿色,#8B4513 马鞍棕色,#20B2AA 浅海洋绿,#8B008B 深洋红,#FF69B4 热情的粉红,#228B22 森林绿,#FF7F50 珊瑚色,#9932CC 暗紫罗兰色,#483D8B 暗灰蓝色,#008B8B 深青色";
        // Example: the entry "#9ACD32 黄绿色" splits on its space into soiltype "#9ACD32" and
        // estVarss "黄绿色". LandPage parses that hex code for each row's swatch.
        await OpenPicker(sender, new DropdownControl
        {
            DataSource = colors.Split(',').Select(c => new MyDatas { soiltype = c.Split(' ')[0], estVarss = c.Split(' ')[1] }),
            GetText = m => m.estVarss,
            CloseCallBack = (key, text) => { lbl_LandColor.Text = key.soiltype; return true; }
        });
    }
}
