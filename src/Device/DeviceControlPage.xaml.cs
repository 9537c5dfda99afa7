/*
 * Builds a control page for one device passed to the constructor. Each time the page appears it
 * wipes its cached fields, checks for a logged-in user and loads the menu. It then queries the
 * device's online state, controller status, running flow, IoT parameters, temperature and humidity
 * readings and settings, storing each result as text in fields. Those fields feed the button grid
 * and the bottom panels, including the nested DeviceInfoCard, which binds to an anonymous object.
 * Menu buttons go through RelayCommand, which either navigates to another page with the device and
 * menu entry as parameters or sends a command code; a successful send runs the whole appearing
 * sequence again. The three-character prefix of DevCode picks per-type behaviour throughout.
 */
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using System.Text.Json;
using AgriIotMaui.Model.Devices;
using AgriIotMaui.Model.IotData;
using AgriIotMaui.Model.Menus;
using AgriIotMaui.Model.MonitorData;
using AgriIotMaui.Utils;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using Color = Microsoft.Maui.Graphics.Color;


namespace AgriIotMaui.Pages.Device;
public partial class DeviceControlPage : ContentPage
{
    // 数据缓存
    private bool _isPageInitialized = false; // 用于标记页面是否已加载数据
    /// <summary>
    /// Set once by the constructor and never cleared by ClearDeviceStates, so every reload can
    /// still read DevCode. Most code dereferences it with ! and assumes it is non-null.
    /// </summary>
    private DataMonitorDevices? _device;
    /// <summary>
    /// Filled from DeviceStaticConfig.LoginUser on each appearance; null means nobody is logged in,
    /// and loading stops there.
    /// </summary>
    private AppUser? _user;
    /// <summary>
    /// Menu entries that become buttons: either the service's list or a fixed seven-entry list used
    /// when the service throws.
    /// </summary>
    private List<MenuDeviceChildrenNewProject>? _childDeviceMenus;
    // 设备状态数据
    private string? _deviceRunningStatus;
    private string? _deviceRemark;
    private string? _deviceCurrFlow;
    private string? _deviceSumFlow;
    /// <summary>
    /// Filled in LoadDataAsync from IoT parameter codes: capacity from 0002, power from 0122, start
    /// from 0003 and end from 0082. A code the device did not report leaves its field null.
    /// </summary>
    private string? _iotCapacity;
    private string? _iotPower;
    private string? _iotStart;
    private string? _iotEnd;
    // 设备温度、湿度数据
    private string? _humidity0;
    /// <summary>
    /// Each reading is stored already formatted to one decimal, so 23.46 is kept as "23.5". The
    /// field is null when the reading or the whole record is absent.
    /// </summary>
    private string? _humidity100;
    private string? _humidity20;
    private string? _humidity40;
    private string? _humidity60;
    private string? _humidity80;
    private string? _temperature0;
    private string? _temperature10;
    private string? _temperature20;
    private string? _temperature40;
    private string? _temperature60;
    private string? _temperature80;
    // 设置缓存
    private string? _setPlan;
    /// <summary>
    /// The first valve label from the farm irrigation data, or "[空闲]" when that label is empty.
    /// InitBottomSection strips brackets and "浇灌" from it before display.
    /// </summary>
    private string? _deviceStatu;
    /// <summary>
    /// Three states: null after ClearDeviceStates, true when the settings report ADMode as true,
    /// and false otherwise once settings have loaded.
    /// </summary>
    private bool? _deviceMode;
    /// <summary>
    /// Turned into display text in InitBottomSection, where "无回复" is shown as "离线".
    /// </summary>
    private string? _askReply;
    private List<WaterFertilizerMachineSettingsModel>? _jsonModels;

    /// <summary>
    /// The device is required up front because every service call keys on its DevCode.
    /// </summary>
    public DeviceControlPage(DataMonitorDevices device)
    {
        InitializeComponent();
        _device = device;
        Title = "设备操作页面";
    }

    /// <summary>
    /// Runs on every appearance and also when NewCmdSendAsync calls it after a command, so each run
    /// starts from cleared fields. Being async void, it cannot be awaited by callers, so exceptions
    /// must be handled inside; the catch below hides the spinner and shows the message.
    /// </summary>
    protected override async void OnAppearing()
    {
        base.OnAppearing();

        // Order matters here. ClearDeviceStates also nulls _user and the menu list, so
        // LoadLoginInfoAsync must run after it to refill them, and LoadDataAsync must run after
        // that.
        try
        {
            // 先清空旧数据
            ClearDeviceStates();
            Loading.IsVisible = true; // 开始加载时显示

            // 检查登录状态
            if (!await LoadLoginInfoAsync())
            { Loading.IsVisible = false; return; }

            // 可连网时加载数据
            _isPageInitialized = await LoadDataAsync();
            // ShowDevice runs only when LoadDataAsync returned true. On failure the fields stay as
            // they were cleared, and only the header below switches to the offline image and grey
            // text.
            if (_isPageInitialized) ShowDevice();

            // 根据数据加载结果更新页面提示
            PmpImage.Source = _isPageInitialized ? ImgUrlConfig.Combine("PmpImage.png") : ImgUrlConfig.Combine("offline.png");
            PmpName.Text = _isPageInitialized ? "加载成功" : "加载失败";
            PmpName.TextColor = _isPageInitialized ? Colors.Black : Colors.Gray;

            Loading.IsVisible = false;
        }
        catch (Exception ex)
        {
            Loading.IsVisible = false;
            // Only exceptions escaping the steps above reach here; LoadDataAsync catches its own
            // and returns false instead.
            await DisplayAlert("初始化错误", $"页面加载失败：{ex.Message}", "确定");
            Console.WriteLine($"[Debug_DeviceControlPage]{ex}");
        }
    }

    /// <summary>
    /// 加载登录信息
    /// </summary>
    private async Task<bool> LoadLoginInfoAsync()
    {
        // When nobody is logged in, this returns false without touching the menu, which makes
        // OnAppearing hide the spinner and stop.
        _user = DeviceStaticConfig.LoginUser;
        if (_user == null)
        {
            await DisplayAlert("", "请先登录", "确定");
            return false;
        }

        // 获取菜单
        try
        {
            // Any exception from the menu service drops into the fixed list below, not only a
            // network failure.
            _childDeviceMenus = await DeviceStaticConfig.SettingService.GetMenusAsync();
        }
        catch (Exception)
        {
            // 默认权限
            _childDeviceMenus = new List<MenuDeviceChildrenNewProject>
        {
            new MenuDeviceChildrenNewProject{ActionAlias="PowerOn",ButtonName="启动"},
            new MenuDeviceChildrenNewProject{ActionAlias="PowerOff",ButtonName="关闭"},
            new MenuDeviceChildrenNewProject{ActionAlias="PowerSet",ButtonName="配置"},
            new MenuDeviceChildrenNewProject{ActionAlias="RecentStatus",ButtonName="转到"},
            new MenuDeviceChildrenNewProject{ActionAlias="EnvData",ButtonName="采集"},
            new MenuDeviceChildrenNewProject{ActionAlias="DeviceReport",ButtonName="统计"},
            new MenuDeviceChildrenNewProject{ActionAlias="DevMode",ButtonName="手自动"}
        };
        }
        // Reaching here means a user exists and the menu list was either fetched or replaced by
        // the seven fallback entries.
        return true;
    }

    /// <summary>
    /// 加载设备数据
    /// </summary>
    private async Task<bool> LoadDataAsync()
    {
        // Only the online query is fatal: its error returns false. Each later query is skipped
        // when its response reports an error, leaving its fields null. Any thrown exception ends
        // in the catch at the bottom, which also returns false.
        try
        {
            // 获取设备状态
            var onlineResponse = await DeviceStaticConfig.IotCardService.GetDeviceOnline(_device!.DevCode);
            if (onlineResponse.Iserror)
            {
                await DisplayAlert("", "未获取到设备状态", "确定");
                return false;
            }
            // Data is cast with as, so an unexpected type gives null, and the ?. chain below then
            // treats the device as offline.
            var onlineList = onlineResponse.Data as List<DevOnline>;
            var online = onlineList?.FirstOrDefault();
            // Once the online query succeeds, the pump image is set the same way whether or not
            // the device is online; only the IsOnline text colour reflects the state.
            DevImage!.Source = ImgUrlConfig.Combine("PmpImage.png");
            // Green only when the first record has IsOnline equal to true; a missing list, an
            // empty list or false all give red.
            IsOnline!.TextColor = online?.IsOnline == true ? Color.FromArgb("#49D357") : Color.FromArgb("FF3333");

            // 获取控制器状态
            var statusResponse = await DeviceStaticConfig.IotCardService.DeviceControllerStatusAsync(_device!.DevCode);
            if (!statusResponse.Iserror)
            {
                var statusData = statusResponse.Data as List<DeviceControllerStatusDTO>;
                var status = statusData?.FirstOrDefault();
                // The DTO's Remark fills the running status and its Description fills the remark.
                // Both reach DeviceInfoCard as rain and updateTime.
                _deviceRunningStatus = status?.Remark;
                _deviceRemark = status?.Description;
            }

            // 获取浇灌状态
            var runningStateResponse = await DeviceStaticConfig.SettingService.GetDeviceRunningState(_device!.DevCode);
            if (!runningStateResponse.Iserror)
            {
                var runningStateData = runningStateResponse.Data as List<DeviceRunningState>;
                var runningState = runningStateData?.FirstOrDefault();
                // Current and total flow are kept as text and later fill the card's two flow
                // labels.
                _deviceCurrFlow = runningState?.CurrFlow;
                _deviceSumFlow = runningState?.SumFlow;
                // This runs only when the response has no error. After an error the panel keeps
                // whatever colour an earlier load gave it, because ClearDeviceStates does not
                // touch controls.
                RunPanel!.BackgroundColor = runningState?.IsRunning == true ? Color.FromArgb("#49D357") : Colors.White;
            }

            // 获取物联网参数
            var iotParamsResponse = await DeviceStaticConfig.IotCardService.GetIotParams(_device!.DevCode);
            if (!iotParamsResponse.Iserror)
            {
                var paramsList = iotParamsResponse.Data as List<IotParamModel>;
                // ToDictionary throws on a duplicate or null ParamCode, which fails the whole load
                // through the catch below. GetValueOrDefault then returns null for any code that
                // is absent.
                var paramDict = paramsList?.ToDictionary(p => p.ParamCode!, p => p.ParamValue);
                _iotCapacity = paramDict?.GetValueOrDefault("0002");
                _iotPower = paramDict?.GetValueOrDefault("0122");
                _iotStart = paramDict?.GetValueOrDefault("0003");
                _iotEnd = paramDict?.GetValueOrDefault("0082");
            }

            //获取温湿度数据
            var envDateResponse = await DeviceStaticConfig.SettingService.GetDeviceRealtimeEnv(_device!.DevCode);
            if (!envDateResponse.Iserror)
            {
                var envDateList = envDateResponse.Data as List<DeviceRealtimeEnv>;
                var envDate = envDateList?.FirstOrDefault();
                // F1 rounds to one decimal and follows the current culture, so the decimal
                // separator may be a comma on some devices.
                _humidity0 = envDate?.Humidity0?.ToString("F1");
                _humidity100 = envDate?.Humidity100?.ToString("F1");
                _humidity20 = envDate?.Humidity20?.ToString("F1");
                _humidity40 = envDate?.Humidity40?.ToString("F1");
                _humidity60 = envDate?.Humidity60?.ToString("F1");
                _humidity80 = envDate?.Humidity80?.ToString("F1");
                _temperature0 = envDate?.Temperature0?.ToString("F1");
                _temperature10 = envDate?.Temperature10?.ToString("F1");
                _temperature20 = envDate?.Temperature20?.ToString("F1");
                _temperature40 = envDate?.Temperature40?.ToString("F1");
                _temperature60 = envDate?.Temperature60?.ToString("F1");
                _temperature80 = envDate?.Temperature80?.ToString("F1");
            }

            // 获取设备设置
            var deviceSettingsResponse = await DeviceStaticConfig.SettingService.GetDeviceSettingsAsync(_device!.DevCode);
            if (!deviceSettingsResponse.Iserror)
            {
                var _jsonModels = deviceSettingsResponse.Data as List<WaterFertilizerMachineSettingsModel>;
                var devSetModel = _jsonModels?.FirstOrDefault();
                // ADMode must be exactly true for _deviceMode to be true; a missing model or a
                // null ADMode gives false, not null.
                _deviceMode = devSetModel?.ADMode == true;
                // Each run of four &nbsp; entities becomes one space, so
                // "A&nbsp;&nbsp;&nbsp;&nbsp;B" gives "A B". Shorter runs are left unchanged.
                _setPlan = devSetModel?.ValveGroup0?.Replace("&nbsp;&nbsp;&nbsp;&nbsp;", " ");

                // The farm irrigation query runs only after settings loaded without error, and it
                // always passes "1" as its second argument.
                var farmResponse = await DeviceStaticConfig.SettingService.GetDeviceFarmLandIrrigationData(_device!.DevCode, "1");
                if (!farmResponse.Iserror)
                {
                    // Data is expected to be a string-keyed dictionary holding a Valve entry,
                    // whose Label is a JSON array string. Each nested step is skipped when a key
                    // is missing or Valve is not a dictionary.
                    var farmDict = farmResponse.Data as IDictionary<string, object>;
                    // 通过TryGetValue方法安全获取值
                    if (farmDict.TryGetValue("Valve", out var valveData))
                    {
                        // 接着获取其第一个标签属性的值
                        if (valveData is IDictionary<string, object> valveDict &&
                            valveDict.TryGetValue("Label", out var labelData))
                        {
                            // If Label is not a string, labelJson is null and JsonDocument.Parse
                            // throws; malformed JSON throws too. Either way the catch at the
                            // bottom fails the whole load, even though earlier fields were already
                            // filled.
                            var labelJson = labelData as string;

                            // 解析JSON数组
                            using var labelDoc = JsonDocument.Parse(labelJson);
                            // EnumerateArray needs an array root; an object or scalar root throws.
                            var labelArray = labelDoc.RootElement.EnumerateArray();

                            // 获取第一个元素的值
                            if (labelArray.MoveNext())
                            {
                                // GetProperty throws when the first element has no label property.
                                // GetString returns null for a JSON null, which the next line maps
                                // to the idle text.
                                var labelValue = labelArray.Current.GetProperty("label").GetString();
                                // For example [{"label":""}] gives "[空闲]", while [{"label":"A"}]
                                // gives "A". An empty array leaves _deviceStatu unchanged.
                                _deviceStatu = string.IsNullOrEmpty(labelValue) ? "[空闲]" : labelValue;
                            }
                        }
                    }
                }

            }
            // Returns true even when some optional queries reported errors; their fields simply
            // stay null.
            return true;
        }
        catch (Exception ex)
        {
            await DisplayAlert("", $"加载数据失败：{ex.Message}", "确定");
            return false;
        }
    }

    // 加载界面元素
    private async void LoadMenuButtons(bool deviceMode)
    {
        // Filters _childDeviceMenus by mode and lays the remaining entries out row by row in a
        // fixed grid. It enumerates _childDeviceMenus directly, so it must run only after
        // LoadLoginInfoAsync has filled that list.
        var topMenuItems = new List<MenuDeviceChildrenNewProject>();
        topMenuItems.Clear();
        foreach (var item in _childDeviceMenus)
        {
            // The parameter is a plain bool, so the first test comes down to
            // deviceMode being true. In that case RecentStatus, EnvData, DeviceReport and DevMode
            // are left out; when it is false, every item is kept.
            if (!(deviceMode == false) && item.ActionAlias != "RecentStatus" && item.ActionAlias != "EnvData" && item.ActionAlias != "DeviceReport" && item.ActionAlias != "DevMode") // 检查条件
            {
                topMenuItems.Add(item); // 将符合条件的项添加到 topMenuItems 中
            }
            else if (deviceMode == false)
            {
                topMenuItems.Add(item); // 将符合条件的项添加到 topMenuItems 中
            }
        }
        // 设置列数和行数
        int numColumns = 3;
        // With three rows and three columns, at most nine buttons appear; entries after the ninth
        // are not shown.
        int numRows = 3;

        // 初始化 Grid 布局
        ButtonGrid.ColumnDefinitions = new ColumnDefinitionCollection();
        for (var i = 0; i < numColumns; i++)
        {
            // Star columns split the width equally, so each button cell gets a third of it.
            ButtonGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
        }

        ButtonGrid.RowDefinitions = new RowDefinitionCollection();
        for (var i = 0; i < numRows; i++)
        {
            ButtonGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        }

        // 清除现有的按钮
        ButtonGrid.Children.Clear();

        // 添加按钮到 Grid
        int currentIndex = 0;
        for (int row = 0; row < numRows; row++)
        {
            for (int column = 0; column < numColumns; column++)
            {
                // Row-major index: row 1, column 2 gives 2 + 1 * 3 = 5, the sixth entry in
                // topMenuItems.
                int index = column + (row * numColumns);

                if (index < topMenuItems.Count)
                {
                    // menuItem is declared inside the loop, so each button's command captures its
                    // own entry rather than the last one.
                    var menuItem = topMenuItems[index];

                    // 创建按钮
                    var button = new Button
                    {
                        Text = menuItem.ButtonName,
                        TextColor = Colors.White,
                        Margin = new Thickness(10, 10, 10, 10),
                        FontSize = 18,
                        WidthRequest = 120,
                        HeightRequest = 70,
                        MaximumWidthRequest = 120,
                        MaximumHeightRequest = 70,
                        BackgroundColor = Colors.DodgerBlue,
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center,
                        CornerRadius = 5,
                        Command = new Command(async () => await RelayCommand(menuItem)),
                        LineBreakMode = LineBreakMode.WordWrap,
                        Padding = new Thickness(0)
                    };

                    // 将按钮添加到 Grid 中
                    Grid.SetRow(button, row);
                    Grid.SetColumn(button, column);
                    ButtonGrid.Children.Add(button);
                    currentIndex++;
                }
                else
                {
                    // 添加空白占位符
                    var placeholder = new Button
                    {
                        IsEnabled = false,
                        IsVisible = false,
                        BackgroundColor = Colors.Transparent,
                        BorderColor = Colors.Transparent,
                        WidthRequest = 120,
                        HeightRequest = 70
                    };
                    // Every cell gets a child, either a button or a hidden disabled placeholder,
                    // so the grid holds nine children after the loop.
                    Grid.SetRow(placeholder, row);
                    Grid.SetColumn(placeholder, column);
                    ButtonGrid.Children.Add(placeholder);
                }
            }
        }
    }

    #region 底部数据

    // 初始化底部区域
    private void InitBottomSection()
    {
        // Rebuilds the three bottom stacks from the cached fields. It clears them first so that a
        // reload does not add a second copy under the old content.
        StackBase.Clear();
        StackSensor.Clear();
        StackEquipment.Clear();

        // 设备信息文本
        var equipmentTexts = new[]
        {
        $"当前电压：{_iotPower ?? "加载中..."}",
        $"泵负载：{(_iotStart != null && _iotEnd != null ? $"{((int.Parse(_iotStart) - 999) * 0.1):F1}~{((int.Parse(_iotStart) - 3999) * 0.1):F1}~{((int.Parse(_iotEnd) - 9999) * 0.1):F1}" : "加载中...")}",
        $"信号强度：{_iotCapacity ?? "加载中..."}",
        $"卡物联号码：{_device?.DevCode ?? "加载中..."}",
        $"卡所属人员：{_user?.UserName ?? "加载中..."}"
    };
        // The pump-load line above subtracts fixed offsets and scales by 0.1: start "1250" and end
        // "10250" give 25.1~-274.9~25.1. int.Parse throws on non-numeric text. The loading text
        // appears only when start or end is null.
        foreach (var text in equipmentTexts) StackSensor.Add(new Label { Text = text, FontSize = 13, TextColor = Colors.Black });
        // Readings that failed to load are null and print as nothing, so a missing depth shows as
        // an empty slot between the slashes.
        StackSensor.Add(new Label { Text = $"湿度(%)：{_humidity0} / {_humidity20} / {_humidity40} / {_humidity60} / {_humidity80} / {_humidity100}", FontSize = 13, TextColor = Colors.Black });
        StackSensor.Add(new Label { Text = $"温度(℃)：{_temperature0} / {_temperature10} / {_temperature20} / {_temperature40} / {_temperature60} / {_temperature80}", FontSize = 13, TextColor = Colors.Black });

        // 创建基础信息面板
        StackBase.Add(new DeviceInfoCard(
            page: this,
            devImage: ImgUrlConfig.Combine("PmpImage.png", _device!.IsOnlieColor),
            isOnlieColor: _device!.IsOnlieColor!,
            pointName: _device!.DevName!,
            comCode: $"设备ID：{_device.Id}",
            rain: _deviceRunningStatus,
            updateTime: _deviceRemark,
            powerImage: ImgUrlConfig.Combine("powerOutage.png"),
            powerTitle: _deviceCurrFlow!,
            signalImage: ImgUrlConfig.Combine("signal.png"),
            signalTitle: _deviceSumFlow!
        ));

        // ========== 设备信息网格 ==========
        var equipmentGrid = new Grid
        {
            BackgroundColor = Colors.White,
            Margin = new Thickness(5, 10, 0, 0),
            ColumnDefinitions =
        {
            new ColumnDefinition(new GridLength(60)),
            new ColumnDefinition(GridLength.Star),
            new ColumnDefinition(GridLength.Auto),
        },
            ColumnSpacing = 10,
            RowSpacing = 0,
        };

        // "[浇灌中]" becomes "中" and the idle text "[空闲]" becomes "空闲". The result is written back to
        // the field, so a second call before a reload strips a value that is already stripped.
        _deviceStatu = _deviceStatu?.Replace("浇灌", "");
        _deviceStatu = _deviceStatu?.Replace("[", "");
        _deviceStatu = _deviceStatu?.Replace("]", "");
        // The wording depends only on _deviceMode being exactly true; false and null both give the
        // second text.
        var deviceStatus = _deviceMode == true ? $"系统正常运行 | {_deviceStatu}" : $"自动运行模式 | {_deviceStatu}";
        // Any reply other than "无回复" is shown as it is, including null, which leaves the label
        // empty.
        var statusText = _askReply == "无回复" ? "离线" : _askReply;
        // Uses the same test as the wording above: green only for true, and light blue for false
        // or null.
        var statusColor = _deviceMode == true ? Color.FromArgb("#49D357") : Color.FromArgb("66B9FF");

        // 状态图标和文本
        var StatusImage = new Image { Source = ImgUrlConfig.Combine("arrowDown.png") };
        var StatusLabel = new Label
        {
            Text = deviceStatus,
            FontSize = 13,
            TextColor = Colors.Black,
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Center
        };

        // 信号图标和文本
        var SignalImage = new Image { Source = ImgUrlConfig.Combine("updateTime.png") };
        var SignalLabel = new Label
        {
            Text = statusText,
            FontSize = 13,
            TextColor = statusColor,
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Start
        };

        // 添加状态区域内容
        var statusAreaGrid = new Grid
        {
            Margin = new Thickness(5, 0, 0, 0),
            RowSpacing = 0,
            ColumnSpacing = 10,
            ColumnDefinitions =
        {
            new ColumnDefinition(new GridLength(22)),
            new ColumnDefinition(GridLength.Auto),
            new ColumnDefinition(new GridLength(17)),
            new ColumnDefinition(GridLength.Auto)
        }
        };
        statusAreaGrid.Children.Add(new Grid { Children = { StatusImage } });
        statusAreaGrid.Children.Add(StatusLabel);
        statusAreaGrid.Children.Add(new Grid { Children = { SignalImage } });
        statusAreaGrid.Children.Add(SignalLabel);
        // Columns are assigned by insertion order, so the four Add calls above must stay in image,
        // label, image, label order to land in columns 0 to 3.
        for (int i = 0; i < 4; i++) Grid.SetColumn((BindableObject)statusAreaGrid.Children[i], i);
        equipmentGrid.Children.Add(statusAreaGrid);
        Grid.SetRow(statusAreaGrid, 2);
        Grid.SetColumn(statusAreaGrid, 1);

        Grid.SetRow(equipmentGrid, 3);
        Grid.SetRow(StackEquipment, 3);
        Grid.SetColumnSpan(equipmentGrid, 3);
        equipmentGrid.BackgroundColor = Color.FromArgb("EAEBEB");
        StackEquipment.Add(
        new StackLayout
        {
            Margin = new Thickness(0, 10, 0, 0),
            Children = { equipmentGrid }
        });
    }
    /// <summary>
    /// 底部组件
    /// </summary>
    /// <param name="page">所属页面</param>
    /// <param name="devImage">分类图片</param>
    /// <param name="isOnlieColor">在线状态</param>
    /// <param name="pointName">名称</param>
    /// <param name="comCode">设备编号</param>
    /// <param name="rain">状态</param>
    /// <param name="updateTime">状态备注</param>
    /// <param name="powerImage">水图片</param>
    /// <param name="powerTitle">当前流量</param>
    /// <param name="signalImage">流量图片</param>
    /// <param name="signalTitle">总流量</param>
    public class DeviceInfoCard : Grid
    {
        /// <summary>
        /// The bindings below read properties by name from this anonymous object. Renaming one here
        /// or in a SetBinding path breaks that label at run time, not at compile time.
        /// </summary>
        public DeviceInfoCard(DeviceControlPage page, string? devImage, string? isOnlieColor, string? pointName, string? comCode, string? rain, string? updateTime, string? powerImage, string powerTitle, string? signalImage, string? signalTitle)
        {
            // 绑定数据
            this.BindingContext = new
            {
                DevImage = devImage,
                IsOnlineColor = isOnlieColor,
                Name = pointName,
                ComCode = comCode,
                Rain = rain,
                PointName = pointName,
                UpdateTime = updateTime,
                PowerImage = powerImage,
                PowerTitle = powerTitle,
                SignalImage = signalImage,
                SignalTitle = signalTitle
            };

            // 初始化 Grid 布局
            this.RowDefinitions = new RowDefinitionCollection
        {
            new RowDefinition { Height = new GridLength(30) },  // 第一行
            new RowDefinition { Height = new GridLength(25) },  // 第二行
            new RowDefinition { Height = new GridLength(25) },  // 第三行
            new RowDefinition { Height = new GridLength(11) } // 第四行
        };

            // The card is a four-row, three-column grid. The image spans rows 0 to 2 in the
            // 60-wide first column, text fills the star column, and the auto third column holds
            // status and time on the right.
            this.Margin = new Thickness(0, 10, 0, 0);
            this.Padding = new Thickness(10, 0);
            this.ColumnDefinitions = new ColumnDefinitionCollection
        {
            new ColumnDefinition { Width = new GridLength(60) },  // 第一列
            new ColumnDefinition { Width = GridLength.Star },    // 第二列
            new ColumnDefinition { Width = GridLength.Auto }     // 第三列
        };
            this.ColumnSpacing = 10;
            this.RowSpacing = 0;

            // 添加左边点击事件
            var Swichground = new TapGestureRecognizer
            {
                NumberOfTapsRequired = 1
            };

            // Being nested in DeviceControlPage, the card can call the page's private
            // Swichground_Tapped. A single tap anywhere on the card opens the equipment menu.
            Swichground.Tapped += (sender, e) => page.Swichground_Tapped(sender, e);
            GestureRecognizers.Add(Swichground);

            // 国标下的设备图片（第一行，第一列）
            var devImageView = new Image
            {
                Scale = 1,
                Aspect = Aspect.AspectFit,
            };
            devImageView.SetBinding(Image.SourceProperty, "DevImage");
            var onlineDot = new BoxView
            {
                CornerRadius = 5,
                Margin = new Thickness(0, 5, 0, 0),
                WidthRequest = 10,
                HeightRequest = 10,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            onlineDot.SetBinding(BoxView.ColorProperty, "IsOnlineColor");
            var devImg = new Grid
            {
                Children =
                {
                    devImageView,
                    onlineDot
                },
                RowSpacing = 0,
                ColumnSpacing = 0,
            };
            Grid.SetRow(devImg, 0);
            Grid.SetColumn(devImg, 0);
            // Spanning three rows keeps the image beside the name, ID and flow rows.
            Grid.SetRowSpan(devImg, 3);

            // 第一行
            // 标题（第一行，第二列）
            var label = new Label
            {
                Margin = new Thickness(5, 0, 0, 0),
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1,
                FontSize = 14,
                TextColor = Colors.Black,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            label.SetBinding(Label.TextProperty, "Name");
            Grid.SetRow(label, 0);
            Grid.SetColumn(label, 1);
            // Spanning columns 1 and 2 gives the name the full width, and long names are cut off
            // with an ellipsis at the end.
            Grid.SetColumnSpan(label, 2);

            // 通讯地址（第二行，第二列）
            var ComCode = new Label
            {
                FontSize = 14,
                Margin = new Thickness(5, 0, 0, 0),
                LineBreakMode = LineBreakMode.TailTruncation,
                MaxLines = 1,
                TextColor = Colors.Black,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            ComCode.SetBinding(Label.TextProperty, "ComCode");
            Grid.SetRow(ComCode, 1);
            Grid.SetColumn(ComCode, 1);

            // 第二行
            // 状态（第二行，第三列）
            var Rain = new Label
            {
                FontAttributes = FontAttributes.Bold,
                TextColor = new Color(50, 172, 56),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.End
            };
            // Rain and Remark sit in a two-column inner grid placed in row 1, column 2. Rain shows
            // the running status, and Remark binds the UpdateTime path.
            Rain.SetBinding(Label.TextProperty, "Rain");
            Grid.SetColumn(Rain, 0);

            // 状态备注（第二行，第三列）
            var Remark = new Label
            {
                Margin = new Thickness(0, 0, 0, 0),
                FontAttributes = FontAttributes.Bold,
                TextColor = Colors.Black,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.End
            };
            Remark.SetBinding(Label.TextProperty, "UpdateTime");
            Grid.SetColumn(Remark, 1);

            var statusLayout = new Grid
            {
                ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition{Width=GridLength.Star},
                new ColumnDefinition{Width=GridLength.Auto}
            },
                ColumnSpacing = 20,
                Children =
            {
                Rain,
                Remark
            },
            };
            Grid.SetRow(statusLayout, 1);
            Grid.SetColumn(statusLayout, 2);

            // 更新时间（第三行，第三列）
            var UpdateTime = new Label
            {
                TextColor = Colors.Black,
                FontSize = 13,
                Margin = new Thickness(0, 0, 0, 0),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            UpdateTime.SetBinding(Label.TextProperty, "UpdateTime");
            Grid.SetRow(UpdateTime, 2);
            Grid.SetColumn(UpdateTime, 2);

            // 三行
            // 流量信息（第三行，第二列）
            var powerImg = new Image
            {
                Scale = 1,
                Aspect = Aspect.AspectFit
            };
            powerImg.SetBinding(Image.SourceProperty, "PowerImage");
            Grid.SetColumn(powerImg, 0);

            var powerLabel = new Label
            {
                FontSize = 13,
                TextColor = Colors.Black,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            };
            powerLabel.SetBinding(Label.TextProperty, "PowerTitle");
            Grid.SetColumn(powerLabel, 1);

            var signalImg = new Image
            {
                Scale = 1,
                Aspect = Aspect.AspectFit
            };
            signalImg.SetBinding(Image.SourceProperty, "SignalImage");
            Grid.SetColumn(signalImg, 2);

            var signalLabel = new Label
            {
                FontSize = 13,
                TextColor = Colors.Black,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start
            };
            signalLabel.SetBinding(Label.TextProperty, "SignalTitle");
            Grid.SetColumn(signalLabel, 3);

            var horLayout = new Grid
            {
                RowSpacing = 0,
                ColumnSpacing = 10,
                Margin = new Thickness(5, 0, 0, 0),
                ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition{Width=new GridLength(22)},
                new ColumnDefinition{Width=GridLength.Auto},
                new ColumnDefinition{Width=new GridLength(17)},
                new ColumnDefinition{Width=GridLength.Auto}
            },
                Children =
            {
                powerImg,
                powerLabel,
                signalImg,
                signalLabel
            },
            };
            // Flow icons and values share row 2, column 1 through a four-column inner grid. The
            // two images get fixed widths of 22 and 17, and the current and total flow texts get
            // auto widths.
            Grid.SetRow(horLayout, 2);
            Grid.SetColumn(horLayout, 1);

            // 四行
            // StackLayout 添加到第四行
            var stackLayout = new StackLayout
            {
                Margin = new Thickness(0, 10, 0, 0),
                BackgroundColor = Color.FromArgb("EAEBEB"),
            };
            // An empty grey strip across all three columns fills the 11-high last row and works as
            // a divider.
            Grid.SetRow(stackLayout, 3);
            Grid.SetColumnSpan(stackLayout, 3);

            // 添加元素到 Grid
            Children.Add(devImg);
            Children.Add(label);
            Children.Add(ComCode);
            Children.Add(statusLayout);
            Children.Add(UpdateTime);
            Children.Add(horLayout);
            Children.Add(stackLayout);

        }
    }

    #endregion

    #region 界面事件
    // 返回
    public async void BackPageOnClicked(object sender, EventArgs e)
    {
        // Clears the cached fields before leaving; ".." pops one level of Shell navigation.
        ClearDeviceStates();
        await Shell.Current.GoToAsync("..");
    }

    // 切换地面滴灌
    private void Swichground_Tapped(object? sender, TappedEventArgs e)
    {
        // Setting is dereferenced with !, so DeviceStaticConfig.Setting must be loaded. The menu
        // page is pushed as a normal page, and its close command pops the top page of the Shell
        // stack.
        var devicemenuView = new NewEquipmentMenu(_device!) { Title = DeviceStaticConfig.Setting!.EquipmentMenuTitle };
        devicemenuView.CloseModalCommand = new Command(() =>
        {
            Shell.Current.Navigation.PopAsync();
        });
        // 将 PopupPage 添加到导航栈
        Shell.Current.Navigation.PushAsync(devicemenuView);
    }

    /// <summary>
    /// 执行命令
    /// </summary>
    /// <param name="model"></param>
    /// <returns></returns>
    private async Task RelayCommand(MenuDeviceChildrenNewProject model)
    {
        // Substring(0, 3) throws when DevCode has fewer than three characters. Devices whose code
        // starts with "305" handle DevMode here, without the confirmation dialog used in the
        // general DevMode case.
        if (_device!.DevCode.Substring(0, 3) == "305" && model.ActionAlias == "DevMode")
        {
            // From the menu button: turn the switch, whose handler comes back here to send.
            if (!_modeBusy) { DevIsAuto.IsToggled = !DevIsAuto.IsToggled; return; }
            // An on switch means manual, matching the "手动" wording in the general case, so on
            // sends 0003 and off sends 0004.
            var cmdId = DevIsAuto.IsToggled ? "0003" : "0004";
            await NewCmdSendAsync(cmdId);
        }
        else
        {
            // MaintainDevice, EnvData and RecentStatus match only for the prefixes in their when
            // guards; with any other prefix they fall to default and open State2Setting. Each
            // navigation passes the device and menu entry keyed by their type names, so the target
            // page must read the same keys.
            switch (model.ActionAlias)
            {
                case "WaterCounter":
                case "PowerCounter":
                    {
                        await Shell.Current.GoToAsync(nameof(NumericalPage), true, new Dictionary<string, object>
                        {
                            [nameof(DataMonitorDevices)] = _device,
                            [nameof(MenuDeviceChildrenNewProject)] = model
                        });
                        break;
                    }
                case "PowerOn":
                    {
                        // For prefix "308", start and stop open StateNewSetting instead of sending
                        // a command from here.
                        if (_device!.DevCode.Substring(0, 3) == "308") { await Shell.Current.GoToAsync(nameof(StateNewSetting), true, new Dictionary<string, object> { [nameof(DataMonitorDevices)] = _device, [nameof(MenuDeviceChildrenNewProject)] = model }); }
                        else { await PowerOnCommand(model); }
                        break;
                    }
                case "PowerOff":
                    {
                        if (_device!.DevCode.Substring(0, 3) == "308") { await Shell.Current.GoToAsync(nameof(StateNewSetting), true, new Dictionary<string, object> { [nameof(DataMonitorDevices)] = _device, [nameof(MenuDeviceChildrenNewProject)] = model }); }
                        else { await PowerOffCommand(model); }
                        break;
                    }
                case "MaintainDevice" when _device!.DevCode.Substring(0, 3) == "001":
                    {
                        await Shell.Current.GoToAsync(nameof(RunningState_WaterPressureController), true, new Dictionary<string, object>
                        {
                            [nameof(DataMonitorDevices)] = _device,
                            [nameof(MenuDeviceChildrenNewProject)] = model
                        });
                        break;
                    }
                case "EnvData" when _device!.DevCode.Substring(0, 3) == "003":
                    {
                        await Shell.Current.GoToAsync(nameof(DataCollection), true, new Dictionary<string, object>
                        {
                            [nameof(DataMonitorDevices)] = _device,
                            [nameof(MenuDeviceChildrenNewProject)] = model
                        });
                        break;
                    }
                case "PowerSet":
                    {
                        await Shell.Current.GoToAsync(nameof(ProSetPage), true, new Dictionary<string, object>
                        {
                            [nameof(DataMonitorDevices)] = _device,
                            [nameof(MenuDeviceChildrenNewProject)] = model
                        });
                        break;
                    }
                case "RecentStatus" when _device!.DevCode.Substring(0, 3) == "041":
                    {
                        await Shell.Current.GoToAsync(nameof(RunningState_DripCent), true, new Dictionary<string, object>
                        {
                            [nameof(DataMonitorDevices)] = _device,
                            [nameof(MenuDeviceChildrenNewProject)] = model
                        });
                        break;
                    }
                case "DeviceReport":
                    {
                        await Shell.Current.GoToAsync(nameof(DataReports), true, new Dictionary<string, object>
                        {
                            [nameof(DataMonitorDevices)] = _device,
                            [nameof(MenuDeviceChildrenNewProject)] = model
                        });
                        break;
                    }
                case "DevMode":
                    {
                        // From the menu button: turn the switch, whose handler asks and sends.
                        if (!_modeBusy) { DevIsAuto.IsToggled = !DevIsAuto.IsToggled; break; }
                        var cmdName = DevIsAuto.IsToggled ? "手动" : "自动";
                        var result = await DisplayAlert("提示", $"确定设置 {cmdName} 模式吗？", "确定", "取消");
                        // Cancelling flips the switch back to its previous position and returns
                        // without sending anything.
                        if (!result) { DevIsAuto.IsToggled = !DevIsAuto.IsToggled; return; }
                        var cmdId = DevIsAuto.IsToggled ? "0003" : "0004";
                        await NewCmdSendAsync(cmdId);
                        break;
                    }
                case "TimingIrrigation":
                    {
                        await Shell.Current.GoToAsync(nameof(State2Setting), true, new Dictionary<string, object>
                        {
                            [nameof(DataMonitorDevices)] = _device,
                            [nameof(MenuDeviceChildrenNewProject)] = model
                        });
                        break;
                    }
                default:
                    {
                        await Shell.Current.GoToAsync(nameof(State2Setting), true, new Dictionary<string, object>
                        {
                            [nameof(DataMonitorDevices)] = _device,
                            [nameof(MenuDeviceChildrenNewProject)] = model
                        });
                        break;
                    }
            }
        }
    }
    #endregion

    #region 设备交互
    /// <summary>
    /// 设备启动
    /// </summary>
    /// <param name="model"></param>
    /// <returns></returns>
    private async Task PowerOnCommand(MenuDeviceChildrenNewProject model)
    {
        // Start is refused while the mode switch shows manual, except for codes beginning "305" or
        // "022". The switch keeps the last mode while a reload has cleared _deviceMode.
        if (_device!.DevCode.Substring(0, 3) != "305" && _device!.DevCode.Substring(0, 3) != "022" && DevIsAuto.IsToggled) { await DisplayAlert("警告", "当前模式为手动，请先切换到自动模式", "确定"); return; }
        var cmdName = model.ButtonName;
        // The prompt is built from the button label, so "启动" gives "确定启动吗？". Declining returns
        // before anything is sent.
        var result = await DisplayAlert("提示", "确定" + cmdName + "吗？", "确定", "取消");
        if (!result) { return; }
        // 0001 is the start code; stop sends 0002 and the mode commands send 0003 and 0004, all
        // through NewCmdSendAsync.
        var cmdId = "0001";
        await NewCmdSendAsync(cmdId);
    }

    /// <summary>
    /// 设备停止
    /// </summary>
    /// <param name="model"></param>
    /// <returns></returns>
    private async Task PowerOffCommand(MenuDeviceChildrenNewProject model)
    {
        // Unlike start, stop also skips the manual-mode check for prefix "042".
        if (_device!.DevCode.Substring(0, 3) != "042" && _device!.DevCode.Substring(0, 3) != "305" && _device!.DevCode.Substring(0, 3) != "022" && DevIsAuto.IsToggled) { await DisplayAlert("警告", "当前模式为手动，请先切换到自动模式", "确定"); return; }
        var cmdName = model.ButtonName;
        // For "305" devices the prompt asks about 休眠 instead of using the button label, but the
        // code sent is still 0002.
        if (_device!.DevCode.Substring(0, 3) == "305") { cmdName = "休眠"; }
        var result = await DisplayAlert("提示", "确定" + cmdName + "吗？", "确定", "取消");
        if (!result) { return; }
        var cmdId = "0002";
        await NewCmdSendAsync(cmdId);
    }

    // 发送指令
    private async Task NewCmdSendAsync(string cmdId)
    {
        // The spinner shows for the whole send; both branches below hide it again before returning
        // or reloading.
        Loading.IsVisible = true;

        // Every command code, including start, stop and mode, goes through SendCloseValveCmd with
        // the device code.
        var cmdResponse = await DeviceStaticConfig.SettingService.SendCloseValveCmd(_device!.DevCode, cmdId); // 传入值
        if (cmdResponse.Iserror == true)
        {
            // A failed mode command turns the switch back, as a cancel does.
            if (_modeBusy) DevIsAuto.IsToggled = !DevIsAuto.IsToggled;
            await DisplayAlert("错误", cmdResponse.Msg, "确定"); Loading.IsVisible = false; return;
        }
        else
        {
            // The discard starts ReadDataAsync without awaiting it, so the confirmation alert
            // appears without waiting for that read.
            _ = DeviceStaticConfig.IotCardService.ReadDataAsync(_device.DevCode);
            await DisplayAlert("提示", "指令已下发", "确定");
            Loading.IsVisible = false;
        }
        // This is reached only after a successful send, because the error branch returns first. It
        // loads the machine again, so the page shows its new state.
        OnAppearing();
    }

    #endregion

    #region 清除界面元素
    /// <summary>
    /// 用于更新界面
    /// </summary>
    private void ClearDeviceStates()
    {
        // 清理设备数据
        _user = null;
        // Clearing _user and the menu list makes LoadLoginInfoAsync read both again; _device,
        // _isPageInitialized and _jsonModels keep their values.
        _childDeviceMenus = null;

        // 清理设备状态数据
        _deviceRunningStatus = null;
        _deviceRemark = null;
        _deviceCurrFlow = null;
        _deviceSumFlow = null;
        _iotCapacity = null;
        _iotPower = null;
        _iotStart = null;
        _iotEnd = null;

        // 清理温度、湿度数据
        _humidity0 = null;
        _humidity100 = null;
        _humidity20 = null;
        _humidity40 = null;
        _humidity60 = null;
        _humidity80 = null;
        _temperature0 = null;
        _temperature10 = null;
        _temperature20 = null;
        _temperature40 = null;
        _temperature60 = null;
        _temperature80 = null;

        // 清理设置缓存
        _setPlan = null;
        _deviceStatu = null;
        _deviceMode = null;
        // With _deviceMode back to null, InitBottomSection picks the second wording and the blue
        // colour until settings load again.
        _askReply = null;
    }
    #endregion

}
