/*
 * Builds an add-land-plot page entirely in code. It has a title bar with back and save controls, a
 * Blazor web view that hosts a map component, and a form of entries. On its first appearance it
 * loads the user's organization tree from the API and flattens it into listGroupDtos, which the
 * organization picker reads. The picker callbacks write the chosen organization and colour into
 * aLands and selectGroup. Saving copies the entries into aLands, checks the name and organization,
 * posts the record, sends the returned land's colour to the web view's JavaScript, and then opens
 * the land list page.
 */
using AgriIotMaui.Models;
using AgriIotMaui.Models.Dtos;
using AgriIotMaui.Net;
using AgriIotMaui.Pages.Home;
using AgriIotMaui.Pages.Map.Views_Map;
using AgriIotMaui.Views;
using Microsoft.AspNetCore.Components.WebView.Maui;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using System.Collections.ObjectModel;
using System.Text.Json;
using System.Collections.Generic;
using AgriIotMaui.Net.Dtos;

namespace AgriIotMaui.Pages.Map
{
    public partial class AddLandsInfoPage : ContentPage
    {
        /// <summary>
        /// The one record this page submits. It is reused across saves, so values set by earlier
        /// picker choices stay until another choice overwrites them.
        /// </summary>
        MyDatas aLands = new MyDatas();

        /// <summary>
        /// Raw organization tree as returned by the API. It is replaced when the groups load.
        /// </summary>
        List<GroupDto> userGroups = new List<GroupDto>();  // 存储用户能够查看到的组织数据

        /// <summary>
        /// Gains one entry per successful save while this page lives, and the whole list is sent to
        /// the map script each time.
        /// </summary>
        List<MyDatas> customLandsColor = new List<MyDatas>();

        /// <summary>
        /// Flattened organization list shown by the picker. It stays empty until the load succeeds,
        /// and the picker refuses to open while it is empty.
        /// </summary>
        private List<GroupDto> listGroupDtos = new List<GroupDto>();

        /// <summary>
        /// Blazor root that mounts the LandInfo component at the "#app" element of landinfo.html.
        /// </summary>
        RootComponent rootComponent;
        /// <summary>
        /// Shows the chosen organization. It starts with placeholder text, so the selectGroup check
        /// in the save handler is what actually requires a choice.
        /// </summary>
        Label drapdownControl;
        /// <summary>
        /// Holds the picked colour's hex string, or stays empty until a colour is picked, and save
        /// copies it into LandColor.
        /// </summary>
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
        BlazorWebView landInfoWebView;

        /// <summary>
        /// The page has no XAML markup, and the local InitializeComponent below builds the whole
        /// visual tree.
        /// </summary>
        public AddLandsInfoPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Form rows alternate between 55-unit field rows at even indexes and 1-unit separator rows
        /// at odd indexes. With 23 rows that gives 12 field rows (0 to 22) and 11 separators. The
        /// two moisture entries share row 14 through a four-column inner grid spanning both
        /// columns.
        /// </summary>
        private void InitializeComponent()
        {
            // 页面资源
            var pageResources = new ResourceDictionary();
            pageResources.Add(new Style(typeof(Label))
            {
                Setters = { new Setter { Property = Label.FontSizeProperty, Value = 14d } }
            });
            var hasChildTemplate = new DataTemplate(new HasChildTemplateLoader { root = this }.LoadDataTemplate);
            pageResources.Add("haschildTemplate", hasChildTemplate);
            var unhasChildTemplate = new DataTemplate(new UnhasChildTemplateLoader { root = this }.LoadDataTemplate);
            pageResources.Add("unhaschildTemplate", unhasChildTemplate);
            pageResources.Add("groupDatalateSelector", new GroupDataTemplateSelector
            {
                HaschildTemplate = hasChildTemplate,
                UnhaschildTemplate = unhasChildTemplate
            });
            NavigationPage.SetHasBackButton(this, false);
            Resources.Add(pageResources);
            Resources.Add("BasePopupTemplate", new DataTemplate(new BasePopupTemplateLoader { root = this }.LoadDataTemplate));

            // 标题栏
            var titleGrid = new Grid
            {
                Margin = new Thickness(0, 0, 10, 0),
                ColumnSpacing = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition(new GridLength(60)),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(new GridLength(60))
                }
            };
            var backGrid = new Grid
            {
                ColumnDefinitions = { new ColumnDefinition(GridLength.Star) }
            };
            backGrid.Add(new ImageButton
            {
                Source = ImageSource.FromFile("back_white.png"),
                Aspect = Aspect.AspectFit,
                Scale = 0.6,
                Margin = new Thickness(-10, 0, 0, 0),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center
            }, 0, 0);
            titleGrid.Add(backGrid, 0, 0);

            var backFrame = new Frame { BackgroundColor = new Color(0f, 0f, 0f, 0f) };
            var backTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            backTap.Tapped += IbtnBack_Click;
            backFrame.GestureRecognizers.Add(backTap);
            titleGrid.Add(backFrame, 0, 0);

            titleGrid.Add(new Label
            {
                Text = "添加地块",
                TextColor = Colors.White,
                FontSize = 14,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            }, 1, 0);

            var saveButton = new Button
            {
                Text = "保存",
                FontSize = 14,
                WidthRequest = 60,
                HeightRequest = 36,
                TextColor = Color.FromArgb("#32AC38"),
                BackgroundColor = Colors.White,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            saveButton.Clicked += AddLandSave_Tapped;
            titleGrid.Add(saveButton, 2, 0);
            NavigationPage.SetTitleView(this, titleGrid);

            // 地块地图
            rootComponent = new RootComponent
            {
                ComponentType = typeof(LandInfo),
                Selector = "#app"
            };
            landInfoWebView = new BlazorWebView
            {
                HostPage = "wwwroot/landinfo.html",
                HeightRequest = 230,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            landInfoWebView.RootComponents.Add(rootComponent);

            // 地块信息表单
            var formGrid = new Grid
            {
                Padding = new Thickness(10, 0, 10, 0),
                BackgroundColor = Colors.White,
                RowSpacing = 0,
                ColumnSpacing = 0
            };
            for (int row = 0; row < 23; row++)
            {
                formGrid.RowDefinitions.Add(new RowDefinition(new GridLength(row % 2 == 0 ? 55 : 1)));
            }
            formGrid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(120)));
            formGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));

            Label CreateCaption(string text) => new Label
            {
                Text = text,
                TextColor = Colors.Gray,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            ClearEntry CreateEntry() => new ClearEntry
            {
                FontSize = 14,
                HorizontalTextAlignment = TextAlignment.Start,
                TextColor = Colors.Black,
                VerticalTextAlignment = TextAlignment.Center
            };

            formGrid.Add(CreateCaption("所属组织"), 0, 0);
            drapdownControl = new Label
            {
                Text = "请选择",
                TextColor = Colors.Black,
                FontSize = 14,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            var groupTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            groupTap.Tapped += dropdownControl_openPickerEvent;
            drapdownControl.GestureRecognizers.Add(groupTap);
            formGrid.Add(drapdownControl, 1, 0);

            formGrid.Add(CreateCaption("地块颜色"), 0, 2);
            lbl_LandColor = new Label
            {
                TextColor = Colors.Black,
                FontSize = 14,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            var colorTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            colorTap.Tapped += dropdownLandColor_openPickerEvent;
            lbl_LandColor.GestureRecognizers.Add(colorTap);
            formGrid.Add(lbl_LandColor, 1, 2);

            formGrid.Add(CreateCaption("地块名称"), 0, 4);
            entry_name = CreateEntry();
            entry_name.MaxLength = 16;
            formGrid.Add(entry_name, 1, 4);

            formGrid.Add(CreateCaption("土壤类型"), 0, 6);
            entry_type = CreateEntry();
            formGrid.Add(entry_type, 1, 6);

            formGrid.Add(CreateCaption("作物"), 0, 8);
            entry_crop = CreateEntry();
            formGrid.Add(entry_crop, 1, 8);

            formGrid.Add(CreateCaption("品种"), 0, 10);
            entry_variety = CreateEntry();
            formGrid.Add(entry_variety, 1, 10);

            formGrid.Add(CreateCaption("灌溉类型"), 0, 12);
            entry_water = CreateEntry();
            formGrid.Add(entry_water, 1, 12);

            var dampGrid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0,
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Star)
                }
            };
            dampGrid.Add(CreateCaption("凋萎系数(%)"), 0, 0);
            entry_downdamp = CreateEntry();
            entry_downdamp.Placeholder = "";
            entry_downdamp.PlaceholderColor = Colors.Gray;
            entry_downdamp.HorizontalTextAlignment = TextAlignment.Center;
            dampGrid.Add(entry_downdamp, 1, 0);
            dampGrid.Add(CreateCaption("田间持水量(%)"), 2, 0);
            entry_updamp = CreateEntry();
            entry_updamp.Placeholder = "";
            entry_updamp.PlaceholderColor = Colors.Gray;
            entry_updamp.HorizontalTextAlignment = TextAlignment.Center;
            dampGrid.Add(entry_updamp, 3, 0);
            formGrid.Add(dampGrid, 0, 14);
            Grid.SetColumnSpan(dampGrid, 2);

            formGrid.Add(CreateCaption("面积（亩）"), 0, 16);
            entry_area = CreateEntry();
            formGrid.Add(entry_area, 1, 16);

            formGrid.Add(CreateCaption("责任人"), 0, 18);
            entry_user = CreateEntry();
            formGrid.Add(entry_user, 1, 18);

            formGrid.Add(CreateCaption("去年产量"), 0, 20);
            entry_lastYield = CreateEntry();
            formGrid.Add(entry_lastYield, 1, 20);

            formGrid.Add(CreateCaption("序号"), 0, 22);
            entry_orderno = CreateEntry();
            entry_orderno.Text = "1";
            formGrid.Add(entry_orderno, 1, 22);

            // 分隔线
            for (int row = 1; row < 23; row += 2)
            {
                var separator = new StackLayout { BackgroundColor = Color.FromArgb("#EAEBEB") };
                formGrid.Add(separator, 0, row);
                Grid.SetColumnSpan(separator, 2);
            }

            var contentLayout = new StackLayout();
            contentLayout.Add(landInfoWebView);
            contentLayout.Add(formGrid);
            Content = new ScrollView
            {
                BackgroundColor = Color.FromArgb("#EDEDED"),
                Content = contentLayout
            };
        }

        /// <summary>
        /// Set on the first appearance and never cleared, so a failed load is not retried when the
        /// page reappears.
        /// </summary>
        bool groupsRequested;
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Closing a modal page (the loading view, a picker) makes this page appear again: the groups load once.
            if (groupsRequested) return;
            // The flag is set before any await, so an appearance during the pending request does
            // not start a second one.
            groupsRequested = true;
            LoadingView loadingView = new LoadingView();
            // Not awaited; the loading modal is shown while the request below runs.
            Windows.RootWindow.Page.Navigation.PushModalAsync(loadingView);
            try
            {
                userGroups = await agriIotApiClient.GetUserGroup(MauiProgram.userInfos.orgId, MauiProgram.userInfos.userId);
                // A null result closes the loading modal, shows a toast and leaves listGroupDtos
                // empty.
                if (userGroups == null)
                {
                    await Windows.RootWindow.Page.Navigation.PopModalAsync();
                    BrivonoToast brivonoToast = new BrivonoToast("未获组织取列表请重试", "", "", DateTime.Now);
                    // Wait blocks until the dispatched toast update finishes.
                    MauiProgram.DoActionAsync(() => brivonoToast.StateHasChanged()).Wait();
                    return;
                }
                // Only display and id fields are copied, so the flattened entries carry no
                // children.
                foreach (var item in userGroups)
                {
                    GroupDto groupDto = new GroupDto();
                    groupDto.orgName = item.orgName;
                    groupDto.orgId = item.orgId;
                    groupDto.showByClick = item.showByClick;
                    groupDto.showById = item.showById;
                    groupDto.userName = item.userName;
                    groupDto.userId = item.userId;

                    groupDto.icon = item.icon;
                    groupDto.type = item.type;
                    listGroupDtos.Add(groupDto);
                    // Only the direct children are added, each right after its parent, so the
                    // picker order is parent, its children, then the next parent; deeper levels
                    // are not included.
                    if (item.children.Count > 0)
                    {
                        foreach (var child in item.children)
                        {
                            GroupDto group = new GroupDto();
                            group.orgName = child.orgName;
                            group.orgId = child.orgId;
                            group.showByClick = child.showByClick;
                            group.showById = child.showById;
                            group.userName = child.userName;
                            group.userId = child.userId;

                            group.icon = child.icon;
                            group.type = child.type;
                            listGroupDtos.Add(group);
                        }
                    }
                }
                await Windows.RootWindow.Page.Navigation.PopModalAsync();
            }
            catch (Exception ex)
            {
                // Any failure while loading or flattening closes the loading modal and shows a
                // retry toast through the dispatcher.
                MauiProgram.DoActionAsync(async () =>
                {
                    await Windows.RootWindow.Page.Navigation.PopModalAsync();
                    BrivonoToast brivonoToast = new BrivonoToast("未获取组织列表请重试", "", "", DateTime.Now);
                    brivonoToast.StateHasChanged();

                }).Wait();

            }
            finally
            {
                loadingView = null;
                GC.Collect();
            }
        }
        /// <summary>
        /// Opens the organization picker as a modal anchored to the tapped label.
        /// </summary>
        private async void dropdownControl_openPickerEvent(object sender, TappedEventArgs e)
        {
            if (listGroupDtos.Count == 0)
            {
                BrivonoToast brivonoToast = new BrivonoToast("暂未获取到组织数据", "", "", DateTime.Now);
                MauiProgram.DoActionAsync(() => brivonoToast.StateHasChanged()).Wait();
                return;
            }
            // 在这里处理点击事件
            var dropdown = new GroupChooseControl
            {
                DataSource = listGroupDtos,
                GetText = new Func<GroupDto, string>((m) =>
                {
                    return m.orgName;
                }),
                GetGuid = new Func<GroupDto, string>((m) =>
                {
                    return m.userId;
                }),
                GetName = new Func<GroupDto, string>((m) =>
                {
                    return m.userName;
                }),
                HasBeGuid = new Func<GroupDto, string>((m) =>
                {
                    return m.showByClick;
                }),
                HasById = new Func<GroupDto, string>((m) =>
                {
                    return m.showById;
                }),
                CloseCallBack = (key, text) =>
                {
                    drapdownControl.Text = text;  // 更新显示
                    drapdownControl.TextColor = Colors.Black;
                    aLands.userid = key.userId;
                    aLands.username = key.userName;
                    entry_user.Text = key.userName;
                    aLands.partbe = key.showById;
                    aLands.partname = text;
                    // The save handler refuses to proceed until this is set.
                    selectGroup = key;
                    return true;
                }
            };
            // 使用 AnchorView 定位
            Vogadateform vogadateform = new Vogadateform(dropdown)
            {
                AnchorView = (View)sender,
            };
            await Windows.RootWindow.Page.Navigation.PushModalAsync(vogadateform);
        }

        GroupDto selectGroup;
        /// <summary>
        /// Copies every form value into aLands, validates it, posts it, and then navigates to the
        /// land list.
        /// </summary>
        private async void AddLandSave_Tapped(object sender, EventArgs e)
        {
            aLands.landname = entry_name.Text;
            aLands.soiltype = entry_type.Text;
            aLands.cropname = entry_crop.Text;
            aLands.cropvar = entry_variety.Text;
            aLands.watertype = entry_water.Text;
            // The wilting coefficient entry is stored in treenum and the field capacity entry in
            // wiltingratio.
            aLands.treenum = entry_downdamp.Text;
            aLands.wiltingratio = entry_updamp.Text;
            aLands.area = entry_area.Text;
            aLands.yield = entry_lastYield.Text;
            // Defaults to "1" because the entry is prefilled in InitializeComponent.
            aLands.orderindex = entry_orderno.Text;
            // LandColor is empty when no colour was picked; the save still goes ahead.
            aLands.LandColor = lbl_LandColor.Text;

            if (String.IsNullOrEmpty(aLands.landname))
            {
                BrivonoToast brivonoToast = new BrivonoToast("请填写地块名称", "", "", DateTime.Now);
                MauiProgram.DoActionAsync(() => brivonoToast.StateHasChanged()).Wait();
                return;
            }
            if (String.IsNullOrEmpty(drapdownControl.Text) || selectGroup == null)
            {
                BrivonoToast brivonoToast = new BrivonoToast("请选择组织", "", "", DateTime.Now);
                MauiProgram.DoActionAsync(() => brivonoToast.StateHasChanged()).Wait();
                return;
            }

            LoadingView loadingView = new LoadingView();
            // Not awaited; the loading modal appears while AddLand runs.
            Windows.RootWindow.Page.Navigation.PushModalAsync(loadingView);

            try
            {
                var response = await agriIotApiClient.AddLand(aLands);
                await PageExtensions.PopdialogAync();
                if (response == null)
                {
                    BrivonoToast brivonoToast = new BrivonoToast("新增地块失败", "", "", DateTime.Now);
                    MauiProgram.DoActionAsync(() => brivonoToast.StateHasChanged()).Wait();
                    return;
                }
                else
                {
                    // On success the result is expected to be a JsonDocument. Its raw JSON text is
                    // deserialized into Land_Response to read the created land.
                    if (response.success)
                    {
                        JsonDocument? document;
                        document = response.result as JsonDocument;
                        string jsonString = document.RootElement.GetRawText();

                        var getLandData = JsonSerializer.Deserialize<Land_Response>(jsonString);

                        // 获取 Land 对象
                        if(getLandData != null)
                        {
                            // Only the id, colour and area of the new land are kept for the map
                            // script.
                            MyDatas myData = new MyDatas();
                            myData.landid = getLandData.Land.Id;
                            myData.LandColor = getLandData.Land.LandColor;
                            myData.area = getLandData.Land.Area;
                            customLandsColor.Add(myData);
                            await this.FromHomeLandReloadLandColor();
                        }
                    }

                    // The server message is shown whether or not success was true. LandPage is
                    // then pushed without animation, leaving this page beneath it on the stack.
                    BrivonoToast brivonoToast = new BrivonoToast($"{response?.message}", "", "", DateTime.Now);
                    MauiProgram.DoActionAsync(() => brivonoToast.StateHasChanged()).Wait();
                    LandPage landPage = new LandPage();
                    landPage.Title = "地块信息";
                    await Windows.RootWindow.Page.Navigation.PushAsync(landPage, false);
                }

            }
            catch (Exception ex)
            {
                // Any failure during the post or the response handling closes the dialog and shows
                // an error toast.
                MauiProgram.DoActionAsync(async () =>
                {
                    await PageExtensions.PopdialogAync();
                    BrivonoToast brivonoToast = new BrivonoToast("新增异常", "", "", DateTime.Now);
                    brivonoToast.StateHasChanged();
                }).Wait();
            }
            finally
            {
                loadingView = null;
                GC.Collect();
            }
        }

        // 跳转到地块页面
        private void IbtnBack_Click(object sender, TappedEventArgs e)
        {
            // 返回地块页面
            Windows.RootWindow.Page.Navigation.PopAsync();
        }

        /// <summary>
        /// Runs inside the web view's Blazor services and calls the CustomLandColor script with the
        /// serialized list. Exceptions are swallowed, so a map failure never fails the save.
        /// </summary>
        private async Task FromHomeLandReloadLandColor()
        {
            await landInfoWebView.TryDispatchAsync(async serviceProvider =>
            {
                try
                {
                    if (customLandsColor == null)
                    {
                        return;
                    }
                    IJSRuntime jsRuntime = serviceProvider.GetRequiredService<IJSRuntime>();
                    await jsRuntime.InvokeVoidAsync("CustomLandColor", customLandsColor);
                }
                catch (Exception ex)
                {
                }
            });
        }

        private void dropdownLandColor_openPickerEvent(object sender, TappedEventArgs e)
        {
            // Ten fixed colour options, each with the hex value in soiltype and the display name
            // in estVarss.
            ObservableCollection<MyDatas> landColorItems = new ObservableCollection<MyDatas> { new MyDatas { soiltype = "#9ACD32" , estVarss="黄绿色" }, new MyDatas { soiltype = "#8B4513" , estVarss="马鞍棕色"}, new MyDatas { soiltype = "#20B2AA" , estVarss="浅海洋绿"}, new MyDatas { soiltype = "#8B008B", estVarss = "深洋红" }, new MyDatas { soiltype = "#FF69B4" , estVarss="热情的粉红" }, new MyDatas { soiltype = "#228B22" , estVarss="森林绿" }, new MyDatas { soiltype = "#FF7F50" , estVarss="珊瑚色" }, new MyDatas { soiltype = "#9932CC" , estVarss="暗紫罗兰色" }, new MyDatas { soiltype = "#483D8B" , estVarss="暗灰蓝色" }, new MyDatas { soiltype = "#008B8B" ,estVarss="深青色" } };
            var dropdown = new DropdownControl
            {
                DataSource = landColorItems,
                GetText = new Func<MyDatas, string>((m) =>
                {
                    return m.estVarss;
                }),

                CloseCallBack = (key, text) =>
                {
                    lbl_LandColor.TextColor = Colors.Black;
                    // The label shows the hex value itself, which save then copies into LandColor.
                    lbl_LandColor.Text = $"{key.soiltype}";

                    return true;
                }
            };

            // 使用 AnchorView 定位
            Vogadateform vogadateform = new Vogadateform(dropdown)
            {
                AnchorView = (View)sender,
            };
            // Not awaited; the handler returns while the colour picker is open.
            Windows.RootWindow.Page.Navigation.PushModalAsync(vogadateform);
        }
    }
}
