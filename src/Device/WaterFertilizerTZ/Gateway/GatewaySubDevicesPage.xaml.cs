/*
 * Shows a gateway's sub-devices in a list and lets the user add or delete them through POST
 * requests to the EMQ server host. The constructor builds the whole UI in code and then starts the
 * list request. The success callback fills deviceListView, and each later add or delete edits that
 * collection and rebinds the ListView to a fresh copy of it. The add form, a dim background, a
 * white box and a type picker share one AbsoluteLayout, and the handlers flip their IsVisible
 * flags so the form and the picker take turns on screen. Entry_Confirm_Clicked reads
 * groupView.IsVisible to tell whether it is closing the picker or submitting the form.
 */
using AgriIotMaui.Common;
using AgriIotMaui.Models;
using AgriIotMaui.Models.Devices;
using AgriIotMaui.Views;
using Microsoft.Maui.Layouts;
using Newtonsoft.Json;
using System.Collections.ObjectModel;

namespace AgriIotMaui.Pages.Device.WaterFertilizerTZ.Gateway;

public partial class GatewaySubDevicesPage : ContentPage
{
    /// <summary>
    /// Sent as the gatewayId field in the list, add and delete requests.
    /// </summary>
    private readonly string gatewayId;
    private readonly UserData userdata;
    private readonly int companyid;
    /// <summary>
    /// Working list of the gateway's sub-devices. The ListView is always bound to a new
    /// ObservableCollection copied from it, so a change here shows only after ItemsSource is
    /// reassigned.
    /// </summary>
    private ObservableCollection<SUBDEVICE> deviceListView = new ObservableCollection<SUBDEVICE>();
    ObservableCollection<WGLY> wGLY;

    private ActivityIndicator indicator;
    private ListView lvw_devices;
    private StackLayout bgStack;
    private BoxView groupView;
    private StackLayout device_popview;
    private Entry device_name;
    private Entry device_mac;
    private Span entry_name;
    private Span entry_mac;
    private CustomEntry entry_protocol;
    private CustomEntry entry_type;
    private CustomEntry entry_templet;
    private Button Entry_Cancel;
    private Button Entry_Confirm;
    private StackLayout typeGroupStack;
    private ListView type_listview;
   
    public GatewaySubDevicesPage(string gateway_id, UserData user)
    {
        InitializeComponent();
        NavigationPage.SetHasBackButton(this, false);

        gatewayId = gateway_id;
        userdata = user;
        companyid = userdata.Company_id;
        // GetGateWaySubDevices is async void, so the constructor returns before the list arrives.
        // The indicator keeps spinning until the request's task completes.
        GetGateWaySubDevices(gatewayId);
    }

    #region 页面布局

    /// <summary>
    /// 构建页面布局
    /// </summary>
    private void InitializeComponent()
    {
        NavigationPage.SetHasBackButton(this, false);

        #region 标题栏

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
        var backButton = new ImageButton
        {
            Source = ImageSource.FromFile("back_white.png"),
            Aspect = Aspect.AspectFit,
            Scale = 0.6,
            Margin = new Thickness(-10, 0, 0, 0),
            HorizontalOptions = LayoutOptions.StartAndExpand,
            VerticalOptions = LayoutOptions.Center
        };
        backGrid.Add(backButton, 0, 0);
        titleGrid.Add(backGrid, 0, 0);

        var backFrame = new Frame
        {
            BackgroundColor = Color.FromRgba(0, 0, 0, 0)
        };
        var backTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
        backTap.Tapped += IbtnBack_Click;
        backFrame.GestureRecognizers.Add(backTap);
        titleGrid.Add(backFrame, 0, 0);

        var titleLabel = new Label
        {
            Text = "子设备",
            TextColor = Colors.White,
            FontSize = 15,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Center
        };
        titleGrid.Add(titleLabel, 1, 0);

        var addButton = new Button
        {
            Text = "添加",
            FontSize = 14,
            WidthRequest = 60,
            HeightRequest = 36,
            TextColor = Color.FromArgb("#32AC38"),
            BackgroundColor = Colors.White,
            HorizontalOptions = LayoutOptions.End,
            VerticalOptions = LayoutOptions.Center
        };
        addButton.Clicked += IbtnAdd_Click;
        titleGrid.Add(addButton, 2, 0);

        NavigationPage.SetTitleView(this, titleGrid);

        #endregion

        var rootLayout = new AbsoluteLayout
        {
            BackgroundColor = Colors.White
        };

        #region 子设备列表

        var listStack = new StackLayout { Spacing = 0 };
        AbsoluteLayout.SetLayoutBounds(listStack, new Rect(0, 0, 1, 1));
        AbsoluteLayout.SetLayoutFlags(listStack, AbsoluteLayoutFlags.All);

        indicator = new ActivityIndicator
        {
            IsRunning = true,
            BackgroundColor = Color.FromRgba(0, 0, 0, 0),
            Color = Color.FromArgb("#32AC38")
        };
        listStack.Children.Add(indicator);

        lvw_devices = new ListView(ListViewCachingStrategy.RecycleElement)
        {
            Margin = new Thickness(10, 0),
            RowHeight = 80,
            SelectionMode = ListViewSelectionMode.Single,
            ItemTemplate = new DataTemplate(CreateDeviceItemCell)
        };
        lvw_devices.ItemTapped += lvw_devices_ItemTapped;
        listStack.Children.Add(lvw_devices);

        rootLayout.Children.Add(listStack);

        #endregion

        #region 遮罩背景

        bgStack = new StackLayout { IsVisible = false };
        AbsoluteLayout.SetLayoutBounds(bgStack, new Rect(0, 0, 1, 1));
        AbsoluteLayout.SetLayoutFlags(bgStack, AbsoluteLayoutFlags.All);
        var bgTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
        bgTap.Tapped += SlBackground_Tapped;
        bgStack.GestureRecognizers.Add(bgTap);
        rootLayout.Children.Add(bgStack);

        groupView = new BoxView
        {
            Color = Colors.White,
            IsVisible = false,
            CornerRadius = new CornerRadius(10)
        };
        AbsoluteLayout.SetLayoutBounds(groupView, new Rect(0.5, 0.5, 0.8, 0.6));
        AbsoluteLayout.SetLayoutFlags(groupView, AbsoluteLayoutFlags.All);
        rootLayout.Children.Add(groupView);

        #endregion

        #region 添加子设备弹窗

        device_popview = new StackLayout
        {
            Spacing = 0,
            IsVisible = false
        };
        AbsoluteLayout.SetLayoutBounds(device_popview, new Rect(0.5, 0.5, 0.7, 0.6));
        AbsoluteLayout.SetLayoutFlags(device_popview, AbsoluteLayoutFlags.All);

        device_popview.Children.Add(new Label
        {
            Text = "添加设备",
            HeightRequest = 50,
            FontAttributes = FontAttributes.Bold,
            FontSize = 16,
            TextColor = Colors.Black,
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalTextAlignment = TextAlignment.Center
        });

        var formGrid = new Grid
        {
            Padding = new Thickness(10, 0, 10, 0),
            BackgroundColor = Colors.White,
            RowSpacing = 0,
            ColumnSpacing = 0,
            RowDefinitions =
            {
                new RowDefinition(GridLength.Star),
                new RowDefinition(new GridLength(1)),
                new RowDefinition(GridLength.Star),
                new RowDefinition(new GridLength(1)),
                new RowDefinition(GridLength.Star),
                new RowDefinition(new GridLength(1)),
                new RowDefinition(GridLength.Star),
                new RowDefinition(new GridLength(1)),
                new RowDefinition(GridLength.Star),
                new RowDefinition(new GridLength(1)),
                new RowDefinition(GridLength.Star)
            },
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(70)),
                new ColumnDefinition(GridLength.Star)
            }
        };

        formGrid.Add(CreateFormLabel("设备名称"), 0, 0);
        device_name = new Entry
        {
            FontSize = 14,
            HorizontalTextAlignment = TextAlignment.Center,
            TextColor = Colors.Black,
            VerticalTextAlignment = TextAlignment.Center
        };
        formGrid.Add(device_name, 1, 0);
        AddSeparator(formGrid, 1);

        formGrid.Add(CreateFormLabel("设备MAC"), 0, 2);
        device_mac = new Entry
        {
            FontSize = 14,
            HorizontalTextAlignment = TextAlignment.Center,
            TextColor = Colors.Black,
            VerticalTextAlignment = TextAlignment.Center
        };
        formGrid.Add(device_mac, 1, 2);
        AddSeparator(formGrid, 3);

        formGrid.Add(CreateFormLabel("当前网关"), 0, 4);
        entry_name = new Span();
        entry_mac = new Span();
        var gatewayText = new FormattedString();
        gatewayText.Spans.Add(entry_name);
        gatewayText.Spans.Add(new Span { Text = "(" });
        gatewayText.Spans.Add(entry_mac);
        gatewayText.Spans.Add(new Span { Text = ")" });
        var gatewayLabel = new Label
        {
            FontSize = 14,
            HorizontalTextAlignment = TextAlignment.Center,
            TextColor = Colors.Black,
            VerticalTextAlignment = TextAlignment.Center,
            FormattedText = gatewayText
        };
        formGrid.Add(gatewayLabel, 1, 4);
        AddSeparator(formGrid, 5);

        formGrid.Add(CreateFormLabel("设备协议"), 0, 6);
        entry_protocol = CreateSelectEntry();
        entry_protocol.Focused += Protocol_Focused;
        formGrid.Add(entry_protocol, 1, 6);
        AddSeparator(formGrid, 7);

        formGrid.Add(CreateFormLabel("设备类型"), 0, 8);
        entry_type = CreateSelectEntry();
        entry_type.Focused += Type_Focused;
        formGrid.Add(entry_type, 1, 8);
        AddSeparator(formGrid, 9);

        formGrid.Add(CreateFormLabel("设备模板"), 0, 10);
        entry_templet = CreateSelectEntry();
        entry_templet.Focused += Templet_Focused;
        formGrid.Add(entry_templet, 1, 10);

        device_popview.Children.Add(formGrid);

        var buttonStack = new StackLayout
        {
            Margin = new Thickness(5, 0, 5, 0)
        };
        var buttonGrid = new Grid
        {
            Padding = new Thickness(2),
            RowDefinitions = { new RowDefinition(new GridLength(40)) },
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star)
            }
        };

        Entry_Cancel = new Button
        {
            WidthRequest = 80,
            Margin = new Thickness(10, 0, 0, 0),
            Text = "取消",
            BackgroundColor = Color.FromArgb("#3897F0"),
            TextColor = Colors.White
        };
        Entry_Cancel.Clicked += Entry_Cancel_Clicked;
        buttonGrid.Add(Entry_Cancel, 0, 0);

        Entry_Confirm = new Button
        {
            WidthRequest = 80,
            Text = "确定",
            BackgroundColor = Color.FromArgb("#3897F0"),
            TextColor = Colors.White
        };
        Entry_Confirm.Clicked += Entry_Confirm_Clicked;
        buttonGrid.Add(Entry_Confirm, 1, 0);

        buttonStack.Children.Add(buttonGrid);
        device_popview.Children.Add(buttonStack);

        rootLayout.Children.Add(device_popview);

        #endregion

        #region 设备类型选择列表

        typeGroupStack = new StackLayout { IsVisible = false };
        AbsoluteLayout.SetLayoutBounds(typeGroupStack, new Rect(0.5, 0.5, 0.7, 0.6));
        AbsoluteLayout.SetLayoutFlags(typeGroupStack, AbsoluteLayoutFlags.All);

        var typePanel = new StackLayout
        {
            VerticalOptions = LayoutOptions.FillAndExpand,
            BackgroundColor = Colors.White
        };

        var typeHeader = new StackLayout
        {
            HeightRequest = 40,
            Margin = new Thickness(5, 5, 5, 0)
        };
        var typeHeaderGrid = new Grid
        {
            Padding = new Thickness(4),
            RowDefinitions = { new RowDefinition(new GridLength(32)) },
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(20)),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(new GridLength(20))
            }
        };

        var groupBackButton = new ImageButton
        {
            WidthRequest = 24,
            Source = ImageSource.FromFile("arrow_right.png"),
            Aspect = Aspect.AspectFit,
            Padding = new Thickness(0, 8, 8, 8),
            BackgroundColor = Color.FromRgba(0, 0, 0, 0)
        };
        groupBackButton.Clicked += IbtnGroupBack_Click;
        typeHeaderGrid.Add(groupBackButton, 0, 0);

        var selectLabel = new Label
        {
            Margin = new Thickness(0, 5, 0, 0),
            Text = "请选择",
            HeightRequest = 30,
            FontSize = 14,
            TextColor = Colors.Black,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.CenterAndExpand
        };
        typeHeaderGrid.Add(selectLabel, 1, 0);

        typeHeader.Children.Add(typeHeaderGrid);
        typeHeader.Children.Add(new StackLayout
        {
            Margin = new Thickness(5, 0, 5, 0),
            HeightRequest = 1,
            BackgroundColor = Color.FromArgb("#EAEBEB")
        });
        typePanel.Children.Add(typeHeader);

        type_listview = new ListView
        {
            Margin = new Thickness(0, 10, 0, 0),
            IsVisible = true,
            BackgroundColor = Colors.White,
            RowHeight = 60,
            ItemTemplate = new DataTemplate(CreateTypeItemCell)
        };
        type_listview.ItemTapped += type_listview_ItemTapped;
        typePanel.Children.Add(type_listview);

        typeGroupStack.Children.Add(typePanel);
        rootLayout.Children.Add(typeGroupStack);

        #endregion

        Content = rootLayout;
    }

    /// <summary>
    /// 表单左侧标题
    /// </summary>
    /// <param name="text">标题文字</param>
    /// <returns></returns>
    private static Label CreateFormLabel(string text)
    {
        return new Label
        {
            Text = text,
            HorizontalTextAlignment = TextAlignment.Start,
            VerticalTextAlignment = TextAlignment.Center
        };
    }

    /// <summary>
    /// 表单选择输入框
    /// </summary>
    /// <returns></returns>
    private static CustomEntry CreateSelectEntry()
    {
        // Shared by the protocol, type and template fields; each one attaches its own Focused
        // handler to the entry returned here.
        return new CustomEntry
        {
            Margin = new Thickness(0, 2, 0, 2),
            FontSize = 14,
            HorizontalTextAlignment = TextAlignment.Center,
            TextColor = Colors.Black,
            VerticalTextAlignment = TextAlignment.Center
        };
    }

    /// <summary>
    /// 表单分隔线
    /// </summary>
    /// <param name="grid">表单</param>
    /// <param name="row">行号</param>
    private static void AddSeparator(Grid grid, int row)
    {
        var separator = new StackLayout
        {
            BackgroundColor = Color.FromArgb("#EAEBEB")
        };
        grid.Add(separator, 0, row);
        // Separators sit in the 1-unit rows (1, 3, 5, 7, 9) between the form rows and span both
        // columns, so each line runs under the label and the entry alike.
        Grid.SetColumnSpan(separator, 2);
    }

    /// <summary>
    /// 子设备列表行: 名称、状态、MAC、类型
    /// </summary>
    /// <returns></returns>
    private object CreateDeviceItemCell()
    {
        var grid = new Grid
        {
            Padding = new Thickness(0, 5),
            RowDefinitions = { new RowDefinition(GridLength.Star), new RowDefinition(GridLength.Star) },
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(new GridLength(80)) }
        };
        var nameLabel = new Label { FontSize = 15, FontAttributes = FontAttributes.Bold, TextColor = Colors.Black };
        nameLabel.SetBinding(Label.TextProperty, nameof(SUBDEVICE.name));
        grid.Add(nameLabel, 0, 0);
        var statusLabel = new Label { FontSize = 14, TextColor = Colors.Black, HorizontalTextAlignment = TextAlignment.End };
        // The int status has to go through GetDeviceStatus to become text, so the label is set
        // whenever BindingContext changes instead of by a plain binding. With RecycleElement
        // caching, a reused cell gets a new context and its text follows it. A context that is not
        // a SUBDEVICE, such as null, leaves the label empty.
        statusLabel.BindingContextChanged += (s, e) =>
            statusLabel.Text = statusLabel.BindingContext is SUBDEVICE device ? GetDeviceStatus(device.status) : "";
        grid.Add(statusLabel, 1, 0);
        var macLabel = new Label { FontSize = 13, TextColor = Colors.Gray };
        // stringFormat adds a prefix to the bound value; for example, a mac of 112233445566 shows
        // as MAC:112233445566.
        macLabel.SetBinding(Label.TextProperty, nameof(SUBDEVICE.mac), stringFormat: "MAC:{0}");
        grid.Add(macLabel, 0, 1);
        var typeLabel = new Label { FontSize = 13, TextColor = Colors.Gray, HorizontalTextAlignment = TextAlignment.End };
        typeLabel.SetBinding(Label.TextProperty, nameof(SUBDEVICE.type));
        grid.Add(typeLabel, 1, 1);
        return new ViewCell { View = grid };
    }

    /// <summary>
    /// 设备类型选择列表行
    /// </summary>
    /// <returns></returns>
    private object CreateTypeItemCell()
    {
        var typeLabel = new Label
        {
            FontSize = 14,
            TextColor = Colors.Black,
            HorizontalTextAlignment = TextAlignment.Center,
            VerticalTextAlignment = TextAlignment.Center
        };
        // Path "." binds to the item itself, because the type list's ItemsSource is a
        // List<string>.
        typeLabel.SetBinding(Label.TextProperty, ".");
        return new ViewCell { View = typeLabel };
    }

    #endregion
    
    #region 网关子设备列表显示及操作

    #region 子设备列表显示
    
    /// <summary>
    /// 获取并加载网关关联子设备
    /// </summary>
    /// <param name="gatewayId">网关ID</param>
    private async void GetGateWaySubDevices(string gatewayId)
    {
        // The first Action receives the response text and fills the list; the second shows the
        // fetch-failure alert.
        await WebClient.Instance.PostRequest($"http://{WebApi.EmqServer}/api/deviceGroup/gateSubDevicesList",
            new Dictionary<string, string>() {
                { "gatewayId", gatewayId }
            },
            new Action<string>(async result =>
            {
                // A null result shows no alert and leaves the list as it was.
                if (result != null)
                {
                    var listLogAll=JsonConvert.DeserializeObject<ListLogAll>(result);
                    if (listLogAll.success)
                    {
                        var list = listLogAll.data;
                        if (list?.rows?.subDevices != null)
                        {
                            ListLogARes rows = list.rows;
                            // The service nests the devices as data.rows.subDevices; a null data,
                            // rows or subDevices is treated as "no sub-devices".
                            deviceListView = new ObservableCollection<SUBDEVICE>(rows.subDevices);
                            // ItemsSource gets its own copy that holds the same SUBDEVICE objects,
                            // so a tapped item can later be found in deviceListView by Remove.
                            lvw_devices.ItemsSource = new ObservableCollection<SUBDEVICE>(deviceListView);
                            
                        }
                        else
                        {
                            // Reached when success is true but data, rows or subDevices is null.
                            await DisplayAlert("提示", "暂无网关子设备", "确定");
                        }
                    }
                    else
                    {
                        await DisplayAlert("提示", "获取网关数据失败", "确定");
                    }
                }
                
            }),
            new Action<string>(result =>
            {
                DisplayAlert("提示", "获取网关数据失败", "确定");
            })
        );
        // Reached once the awaited PostRequest task finishes, whichever callback it used, so the
        // spinner is hidden on every outcome that does not throw.
        indicator.IsRunning = false;
        indicator.IsVisible = false;
    }

    /// <summary>
    /// 传感器状态转换
    /// </summary>
    /// <param name="dstatus">状态值</param>
    /// <returns></returns>
    private string GetDeviceStatus(int dstatus)
    {
        // Status 2 and any value not listed fall through to 未知; for example, 3 gives 报警 and 0
        // gives 离线.
        switch (dstatus)
        {
            case 0:
                return "离线";
            case 1:
                return "在线";
            case 3:
                return "报警";
            default:
                return "未知";
        }
    }
    #endregion

    #region 子设备添加、删除
    
    /// <summary>
    /// 网关子设备点击事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void lvw_devices_ItemTapped(object sender, ItemTappedEventArgs e)
    {
        // Tapping any row goes straight to the delete prompt. The cast holds because ItemsSource
        // is only ever set to SUBDEVICE collections.
        DeleteSubDevices((SUBDEVICE)e.Item);
    }
    
    /// <summary>
    /// 删除网关子设备
    /// </summary>
    /// <param name="info"></param>
    private async void DeleteSubDevices(SUBDEVICE info)
    {
        // Choosing 否 returns before any request is sent.
        bool answer = await DisplayAlert("提示", "是否删除设备:" + info.name, "是", "否");
        if (answer == false)
        {
            return;
        }

        // Posts to the same endpoint as AddSubDevices; isAdd is "1" here and "0" there. The
        // device's stored type, templetType and protocol are sent back as strings.
        await WebClient.Instance.PostRequest($"http://{WebApi.EmqServer}/api/deviceGroup/gateSubDevices",
            new Dictionary<string, string>() {
                { "isAdd", "1" },
                { "gatewayId", gatewayId },
                { "deviceMac", info.mac },
                { "deviceName", info.name },
                { "deviceType", info.type.ToString() },
                { "templetType", info.templetType.ToString() },
                { "protocol",info.protocol.ToString() },
                { "state","0" },
            },
            new Action<string>(async result =>
            {
                if (result != null)
                {
                    var responseBody = JsonConvert.DeserializeObject<DeleteDeviceResModel>(result);
                    var isSuccessful = responseBody.success;

                    if (isSuccessful)
                    {
                        await DisplayAlert("提示", "删除子设备成功！", "确定");

                        // Runs only after the user dismisses the success alert. The removed info
                        // is the tapped item itself, which deviceListView also holds, and the list
                        // is then rebound to a fresh copy.
                        deviceListView.Remove(info);
                        lvw_devices.ItemsSource = new ObservableCollection<SUBDEVICE>(deviceListView);
                    }
                    else
                    {
                        await DisplayAlert("提示", "删除子设备失败！", "确定");
                    }
                }
                
            }),
            new Action<string>(result =>
            {
                DisplayAlert("提示", "删除子设备失败！", "确定");
            })
        );
    }

    
    /// <summary>
    /// 请求添加子设备
    /// </summary>
    /// <param name="device_name">设备名称(必填)</param>
    /// <param name="device_mac">设备地址(必填)</param>
    /// <param name="device_protocol">设备协议(必填)</param>
    /// <param name="deviceType">设备类型(必填)</param>
    /// <param name="templetType">模板类型(必填)</param>
    private async void AddSubDevices(string device_name, String device_mac, String device_protocol,
        string deviceType,string templetType)
    {
        // Sends the form values as given, with isAdd "0". Because this method is async void, the
        // caller goes on before the reply comes back.
        await WebClient.Instance.PostRequest($"http://{WebApi.EmqServer}/api/deviceGroup/gateSubDevices",
            new Dictionary<string, string>() {
                { "isAdd", "0" },
                { "gatewayId", gatewayId },
                { "deviceMac", device_mac},
                { "deviceName", device_name },
                { "deviceType", deviceType },
                { "templetType", templetType },
                { "protocol", device_protocol },
                { "state", "0" },
            },
            new Action<string>(async result =>
            {
                if (result != null)
                {
                    var responseBody = JsonConvert.DeserializeObject<DeleteDeviceResModel>(result);
                    var isSuccessful = responseBody.success;

                    if (isSuccessful)
                    {
                        await DisplayAlert("提示", "添加子设备成功！", "确定");

                        // The new row is built locally from the submitted values rather than from
                        // the server's reply. Its status is not set here, so the status label
                        // shows whatever GetDeviceStatus gives for SUBDEVICE's default status.
                        SUBDEVICE subdevice = new SUBDEVICE()
                        {
                            name = device_name,
                            mac = device_mac,
                            protocol = device_protocol,
                            type = deviceType,
                            templetType = templetType
                        };
                        deviceListView.Add(subdevice);
                        lvw_devices.ItemsSource = new ObservableCollection<SUBDEVICE>(deviceListView);
                    }
                    else
                    {
                        await DisplayAlert("提示", "添加子设备失败！", "确定");
                    }
                }
                
            }),
            new Action<string>(result =>
            {
                DisplayAlert("提示", "添加子设备失败！", "确定");
            })
        );
    }

    #endregion
    
    #endregion

    #region 子设备添加页面

    #region 添加子设备按钮事件

    /// <summary>
    /// 添加设备确定按钮点击事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Entry_Confirm_Clicked(object sender, EventArgs e)
    {
        // A visible groupView means the type picker is open. In that case confirming closes the
        // overlay layers, copies the protocol text into the type field and shows the form again,
        // without validating anything.
        switch (groupView.IsVisible)
        {
            case true:
                bgStack.IsVisible = false;
                groupView.IsVisible = false;
                typeGroupStack.IsVisible = false;
                entry_type.Text = entry_protocol.Text;
                device_popview.IsVisible = true;
                break;
            default:
                device_popview.IsVisible = true;
                // The checks run in order and stop at the first failure, each one showing a single
                // alert. For example, a 1-character name with a bad MAC reports only the name.
                if (string.IsNullOrEmpty(device_name.Text) || device_name.Text.Length < 2)
                {
                    DisplayAlert("提示", "子设备名称不允许为空或长度不足2字符", "确定");
                }
                else if (string.IsNullOrEmpty(device_mac.Text) ||
                         device_mac.Text.Length != 12)
                {
                    DisplayAlert("提示", "子设备MAC不允许为空且需为12位", "确定");
                }
                else if (string.IsNullOrEmpty(entry_protocol.Text) ||
                         entry_protocol.Text == "请选择")
                {
                    DisplayAlert("提示", "请选择子设备协议", "确定");
                }
                else if (string.IsNullOrEmpty(entry_type.Text) || entry_type.Text == "请选择")
                {
                    DisplayAlert("提示", "请选择子设备类型", "确定");
                }
                else if (string.IsNullOrEmpty(entry_templet.Text) || entry_templet.Text == "请选择")
                {
                    DisplayAlert("提示", "请选择子设备模板", "确定");
                }
                else
                {
                    string strProtocol, strType, strTemplet;
                    strProtocol = entry_protocol.Text;
                    strType = entry_type.Text;
                    strTemplet = entry_templet.Text;
                    String strName = device_name.Text;
                    String strMac = device_mac.Text;
                    // Entry_Cancel's text works as a mode flag: the device is sent only when it
                    // reads 取消, and any other text just closes the form.
                    if (Entry_Cancel.Text == "取消")
                    {
                        AddSubDevices(strName, strMac, strProtocol, strType,strTemplet);
                        // The form hides at once, before the server replies, because AddSubDevices
                        // is not awaited.
                        device_popview.IsVisible = false;
                    }
                    else
                    {
                        device_popview.IsVisible = false;
                    }
                }

                break;
        }
    }

    /// <summary>
    /// 取消按钮点击事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Entry_Cancel_Clicked(object sender, EventArgs e)
    {
        // When the button reads 取消 this just hides the form. Any other text restores both button
        // labels, closes the overlay layers and leaves the form open.
        if (Entry_Cancel.Text == "取消")
        {
            device_popview.IsVisible = false;
        }
        else
        {
            Entry_Cancel.Text = "取消";
            Entry_Confirm.Text = "确定";
            bgStack.IsVisible = false;
            groupView.IsVisible = false;
            typeGroupStack.IsVisible = false;
            device_popview.IsVisible = true;
        }
    }

    /// <summary>
    /// 返回按钮
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private async void IbtnBack_Click(object sender, TappedEventArgs e)
    {
        // Pops from the navigation stack of Application.Current.MainPage rather than from this
        // page's own Navigation.
        await Application.Current.MainPage.Navigation.PopAsync();
    }

    /// <summary>
    /// 标题栏添加按钮: 打开添加子设备弹窗
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void IbtnAdd_Click(object sender, EventArgs e)
    {
        // Nothing in this page clears the form fields, so the values from an earlier add are still
        // filled in when the form reopens.
        device_popview.IsVisible = true;
    }

    #endregion
    

    /// <summary>
    /// 设备协议输入框获得焦点触发
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Protocol_Focused(object sender, FocusEventArgs e)
    {
        // The alert is not awaited, so focus handling goes on while it shows.
        DisplayAlert("提示", "请输入设备协议", "确定");
    }

    /// <summary>
    /// 设备类型输入框获得焦点触发
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Type_Focused(object sender, FocusEventArgs e)
    {
        DisplayAlert("提示", "请输入设备类型", "确定");
        // Three fixed choices, and the list is rebuilt each time the field gains focus. Hiding the
        // form while showing bgStack, groupView and typeGroupStack creates the state that
        // Entry_Confirm_Clicked detects through groupView.IsVisible.
        type_listview.ItemsSource = new List<string> { "传感器", "执行器", "应用" };
        device_popview.IsVisible = false;
        bgStack.IsVisible = true;
        groupView.IsVisible = true;
        typeGroupStack.IsVisible = true;
    }
    
   /// <summary>
   /// 设备模板输入框获得焦点触发
   /// </summary>
   /// <param name="sender"></param>
   /// <param name="e"></param>
    private void Templet_Focused(object sender, FocusEventArgs e)
    {
        // Shows a prompt only; unlike Type_Focused, it opens no picker.
        DisplayAlert("提示", "请输入设备模板", "确定");
    }
    
    #region 条码扫描
    
    private void IbtnCameraAdd_Click(object sender, EventArgs e)
    {
        // Shows a prompt pointing the user to the add page for scanning; nothing else happens
        // here.
        DisplayAlert("提示", "请在添加子设备页面扫描", "确定");
    }
    #endregion
    
    #endregion

    #region 子设备添加过程下拉列表

    #region 背景点击事件

    /// <summary>
    /// 类型列表返回: 关闭列表回到添加表单
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void IbtnGroupBack_Click(object sender, EventArgs e)
    {
        // Passes null event args. SlBackground_Tapped reads neither parameter, so the back arrow
        // and a tap on the background restore the form in the same way.
        SlBackground_Tapped(sender, null);
    }

    /// <summary>
    /// 隐藏点击空白背景
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void SlBackground_Tapped(object sender, TappedEventArgs e)
    {
        // Closes all three picker layers and shows the form again, leaving every field's text
        // unchanged.
        bgStack.IsVisible = false;
        groupView.IsVisible = false;
        typeGroupStack.IsVisible = false;
        device_popview.IsVisible = true;
    }

    #endregion

    #region 列表选择触发(设备协议，设备类型)

    /// <summary>
    /// 设备协议点击选择改变触发事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void protocol_listview_ItemTapped(object sender, ItemTappedEventArgs e)
    {
        bgStack.IsVisible = false;
        groupView.IsVisible = false;
        typeGroupStack.IsVisible = false;
        
        // Both casts assume string items, matching the List<string> sources used for the pickers.
        entry_protocol.Text = (String)e.Item;
        device_popview.IsVisible = true;

        // modbus.TCP and modbus.RTU also fill in the type field. Any other protocol leaves
        // entry_type as it was.
        if ((String)e.Item == "modbus.TCP")
        {
            entry_type.Text = "应用";
        }

        if ((String)e.Item == "modbus.RTU")
        {
            entry_type.Text = "传感器";
        }
    }

    /// <summary>
    /// 设备类型点击选择改变触发事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void type_listview_ItemTapped(object sender, ItemTappedEventArgs e)
    {
        bgStack.IsVisible = false;
        groupView.IsVisible = false;
        typeGroupStack.IsVisible = false;
        
        entry_type.Text = (String)e.Item;
        device_popview.IsVisible = true;
        
        // The template is chosen from the type and protocol pair, and the first rule that matches
        // returns. Pairs not listed, such as 应用 with any protocol or 执行器 with modbus.RTU, leave
        // entry_templet unchanged.
        if (entry_type.Text == "执行器" && entry_protocol.Text == "modbus.TCP")
        {
            entry_templet.Text = "GPRS水肥一体机";
            return;
        }
        
        if (entry_type.Text == "传感器" && entry_protocol.Text == "modbus.TCP")
        {
            entry_templet.Text = "GPRS土壤传感器";
            return;
        }
        
        if (entry_type.Text == "传感器" && entry_protocol.Text == "modbus.RTU")
        {
            entry_templet.Text = "有线土壤传感";
            return;
        }
        
        // The protocol comparison is exact, so "mqtt" matches only in lower case.
        if (entry_type.Text == "传感器" && entry_protocol.Text == "mqtt")
        {
            entry_templet.Text = "RS485温湿度";
            return;
        }
    }

    #endregion

    #endregion
}
