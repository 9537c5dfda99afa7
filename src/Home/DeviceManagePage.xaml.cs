using System.Collections.Concurrent;
using Microsoft.Maui.Controls;
using AgriIotMaui.Pages.Login;
using AgriIotMaui.ViewModels;
using AgriIotMaui.Views;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.Collections.Immutable;
using System.Runtime.InteropServices;
using AgriIotMaui.Data;
using AgriIotMaui.Utils;
using System.Diagnostics;
using CommunityToolkit.Maui.Views;
using Color = Microsoft.Maui.Graphics.Color;
using NavigationPage = Microsoft.Maui.Controls.NavigationPage;
using System.Net.WebSockets;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using AgriIotMaui.Bean;
using SensorType = AgriIotMaui.Utils.ApiUtil.SensorType;

namespace AgriIotMaui.Pages.Home;

public partial class DeviceManagePage : ContentPage
{


    List<RegionRow> RegionRowList = new List<RegionRow>();
    ConcurrentDictionary<string, dynamic> dict_menu = new ConcurrentDictionary<string, dynamic>();
    ConcurrentDictionary<string, dynamic> dict_device_menu = new ConcurrentDictionary<string, dynamic>();
    List<BaseMenu> returnData;
    /// <summary>The group-change handler of the device page navigated to last: a visit replaces the one before.</summary>
    static Action<object> selDeviceGroupHandler;

    private Grid grid_nav;
    private Label drapdownControl;
    private ActivityIndicator indicator;
    private CollectionView device_type;



    public DeviceManagePage()
	{
		InitializeComponent();
    }

    private void IbtnBack_Click(object? sender, EventArgs e)
    {

        Shell.Current.Navigation.PopToRootAsync();
    }

    private async void Search_Clicked(object? sender, EventArgs e)
    {
        await Task.Delay(100);
        var result = await DialogUtil.Current.InputAsync("请输入信息");
        if (!string.IsNullOrEmpty(result))
        {
            SearchDeviceByGroupAsync(result);
        }


    }
    private async void SearchDeviceByGroupAsync(string key) {
        var thisGroup = dict_menu.TryGetValue("this", out var group) ? group.name : null;
        var thisGroupId = group?.id;
        Console.WriteLine("此处有bug33333");
        if ((device_type.ItemsSource as List<RegionRow>).Count == 0)
        {
            return;
        }


        CollectionRow findRegion = device_type.SelectedItem as CollectionRow;

        string deviceType = findRegion?.type;
        int deviceQuery = -1;
        //综合传感器(风速风向)
        if (deviceType == SensorType.COLLECT_WXT1.Value) {
            deviceQuery  = 1;
        }else if (deviceType == SensorType.GAS_ASAIR_WM1810.Value){
            deviceQuery = 2;
        }else if (deviceType == SensorType.BOX_COLLECT.Value){
            deviceQuery =3;
        }else if (deviceType == SensorType.WEIGHT_SENSER.Value)
        {
            deviceQuery = 4;
        }else if (deviceType == SensorType.CLOTH_TURNING.Value)
        {
            deviceQuery = 5;
        }else if (deviceType == "跳蛋")
        {
            deviceQuery = 6;
        }
        else if (deviceType == SensorType.IRRIGATION.Value)
        {
            deviceQuery = 7;
        }
        else if (deviceType == SensorType.BLACK_DATA_BOX.Value)
        {
            deviceQuery = 8;
        }
        if(
            deviceType == SensorType.COLLECT_WXT1.Value ||
            deviceType == SensorType.GAS_ASAIR_WM1810.Value ||  
            deviceType == SensorType.BOX_COLLECT.Value  ||
            deviceType == SensorType.WEIGHT_SENSER.Value  ||
            deviceType == SensorType.CLOTH_TURNING.Value  ||
            deviceType == "跳蛋"  ||
            deviceType == SensorType.IRRIGATION.Value ||
            deviceType == SensorType.BLACK_DATA_BOX.Value
            
            ){
            ThreadHelper.Run((object cthread, object boxlayerEle) =>
            {

                try
                {
                    FlyoutBase flyout = new FlyoutBase();
                    flyout.BackgroundColor = ColorUtil.HexColor("#ffffff");
                    var bindParam = new Dictionary<string, object>();
                    bindParam.Add("status", -2);
                    bindParam.Add("gateway", 1);
                    bindParam.Add("query", key);
                    bindParam.Add("deviceQuery", deviceQuery);
                    var ContentGridPage = new ContentGridPage(bindParam, ($"/api/device/project/{SettingUtil.SelProject.name}/{thisGroupId}"), provideDevice);
                    ContentGridPage.BindingContext = new DevicelistViewModel(new DeviceRepository());
                    flyout.Content = ContentGridPage;
                    ((dynamic)boxlayerEle).Show(flyout);

                }
                catch (Exception e)
                {

                    DialogUtil.Current.HasError(e.StackTrace);

                }

            });
        }
        else
        {
            if (deviceType == null || deviceType == "")
            {
                ToastUtil.Current.Error("请先选择设备类型");
                return;
            }
            ToastUtil.Current.Error("设备类型:"+ deviceType+"还没有开发，敬请期待");
 
        }
     
    }




    async protected override void OnNavigatedTo(NavigatedToEventArgs args)
    {





        base.OnNavigatedTo(args);
        await Task.Delay(100);


        await InitAysnc();

        /**
         * 监听组织切换
         **/
        ThreadHelper.Run(() =>
        {

            MsgBus.SelDeviceGroupEvent -= selDeviceGroupHandler;
            MsgBus.SelDeviceGroupEvent += selDeviceGroupHandler = (arg) => {
                var group = (GroupInputArg)arg;


                BaseMenu selValue = null;

                Console.WriteLine("此处有bug55555");
                if (dict_menu.ContainsKey("this"))
                {

                    Console.WriteLine("此处有bug66666");
                    Console.WriteLine();

                    RemoveItem(group.id);
                }


                Console.WriteLine("此处有bug7777" +group.id);
                RemoveItem(group.id);

 
         

                var device_group = new BaseMenu();
                device_group.id = group.id??"";
                device_group.name = group.name.Equals("设备")? "设备" : group.name+ "/设备";
                device_group.parent = null;
                device_group.title = false;
                dict_menu["this"] = device_group;
                selValue = device_group;



                Console.WriteLine("此处有bug11111");
                provideDevice(group?.id); 
                
                drapdownControl.Text = selValue.name;


            };





        });



    }

    private void Device_type_SelectionChanged(object? sender, SelectionChangedEventArgs e)
    {

        if ((device_type.ItemsSource as List<RegionRow>).Count == 0)
        {
            return;
        }
        if (device_type.SelectedItem == null)
        {
            return;
        }
        CollectionRow findRegion = device_type.SelectedItem as CollectionRow;
        if (findRegion == null)
        {
            return;
        }

        baseCollecteCameraDialog.InitType(findRegion);
        string deviceType = findRegion.type;
        int deviceQuery = -1;
        //综合传感器(风速风向)
        if (deviceType == SensorType.COLLECT_WXT1.Value) {
            deviceQuery  = 1;
        }else if (deviceType == SensorType.GAS_ASAIR_WM1810.Value){
            deviceQuery = 2;
        }else if (deviceType == SensorType.BOX_COLLECT.Value){
            deviceQuery =3;
        }else if (deviceType == SensorType.WEIGHT_SENSER.Value)
        {
            deviceQuery = 4;
        }else if (deviceType == SensorType.CLOTH_TURNING.Value)
        {
            deviceQuery = 5;
        }else if (deviceType == "跳蛋")
        {
            deviceQuery = 6;
        }
        else if (deviceType == SensorType.IRRIGATION.Value)
        {
            deviceQuery = 7;
        }
        else if (deviceType == SensorType.BLACK_DATA_BOX.Value)
        {
            deviceQuery = 8;
        }
       

        ThreadHelper.Run((object cthread, object boxlayerEle) =>
        {

            try
            {
                FlyoutBase flyout = new FlyoutBase();
                flyout.BackgroundColor = ColorUtil.HexColor("#ffffff");
                var bindParam = new Dictionary<string, Object>();

                bindParam.Add("gateway", 1);
                bindParam.Add("status", -2);
                bindParam.Add("deviceQuery", deviceQuery);
                if (dict_menu != null && dict_menu.ContainsKey("this"))
                {
                    var thisGroup = dict_menu["this"];
                    var groupName = thisGroup.name;
                    var groupId = thisGroup.id;
                    var ContentGridPage = new ContentGridPage(bindParam, $"/api/device/project/{SettingUtil.SelProject.name}/{groupId}",provideDevice);
                    ContentGridPage.BindingContext = new DevicelistViewModel(new DeviceRepository());
                    flyout.Content = ContentGridPage;  
                    ((dynamic)boxlayerEle).Show(flyout);
                }else
                {
                    if (SettingUtil.SelectedGroup == null || SettingUtil.SelectedGroup.id == null)
                    {
                        DialogUtil.Current.Warning("请先选择一个分组！");
                        return;
                    }
                    var groupName = SettingUtil.SelectedGroup.name;
                    var groupId = SettingUtil.SelectedGroup.id;
                    var ContentGridPage = new ContentGridPage(bindParam, $"/api/device/project/{SettingUtil.SelProject.name}/{groupId}",provideDevice);
                    ContentGridPage.BindingContext = new DevicelistViewModel(new DeviceRepository());
                    flyout.Content = ContentGridPage;
                    ((dynamic)boxlayerEle).Show(flyout);
                }




            }
            catch (Exception e)
            {

                DialogUtil.Current.HasError(e.StackTrace);

            }

        });
    }

    private async void Scan_Clicked(object? sender, EventArgs e)
    {

        try
        {
            if ((device_type.ItemsSource as List<RegionRow>).Count == 0)
            {
   
                await HandleScan();
                    
                return;
            }
            if (device_type.SelectedItem == null)
            {
                await HandleScan();
                    
                return;
            }
            CollectionRow findRegion = device_type.SelectedItem as CollectionRow;
            if (findRegion == null)
            {
                await HandleScan();
                    
                return;
            }

            var type = findRegion.type;

            if (dict_menu != null && dict_menu.ContainsKey("this"))
            {
                var thisGroup = dict_menu["this"];

                var groupId = thisGroup.id;
                object re = await baseRepository.getList($"/api/device/project/{SettingUtil.SelProject.name}/{groupId}/tree");
                groupDevices = JsonUtil.Current.DeserializeObject<List<BaseDevice>>(JsonUtil.Current.SerializeObject(re));
                var  searchRow = groupDevices.FirstOrDefault(item => item.collectionType == type);
                if (searchRow != null)
                {
                    await HandleScan(searchRow);
                    
                    return;
                }

            }
 

            await HandleScan();
                    
            return;
        }
        catch (Exception ex)
        {
            ToastUtil.Current.Error(ex.Message);
            return;

        }





    }


    private async Task<string> HandleScan(BaseDevice findRegion = null)
    {
        if (findRegion == null)
        {
            var permission = await App.RequestCameraAsync();
            if (permission == PermissionStatus.Granted)
            {
                await Shell.Current.GoToAsync(nameof(MainScanerPage));

            }
            return "";
        }
        if (findRegion.collectionType == SensorType.SQ_FAYLJ.Name || findRegion.collectionType == SensorType.SQ_GZCGQ.Name || findRegion.collectionType == SensorType.SQ_KZQ.Name)
        {
            string msg = "该设备型号是:" + Utils.ApiUtil.GetSensorByName(findRegion.collectionType).Value + "\n";
            foreach (var propItem in PRODUCT_PROP)
            {
                msg += propItem.Key + ":" + MapToString(findRegion.prop[propItem.Value]) ;

                msg = msg + "\n";
            }
            DialogUtil.Current.Info(msg);
            return "";
        }


        var result = await App.RequestCameraAsync();
        if (result != PermissionStatus.Granted)
        {
            await Shell.Current.GoToAsync(nameof(MainScanerPage));
            return "";
        }
        await Shell.Current.GoToAsync($"/{nameof(ControlActionPage)}?collectionContent={findRegion.sn}");
        return "" + findRegion.sn;


    }

    private List<BaseDevice> groupDevices = new List<BaseDevice>();

    private Dictionary<string,string> PRODUCT_PROP = new Dictionary<string,string>();
    private string MapToString(object value)
    {
       return value.ToString();
    }



    /**
     * 查询条件【我的空间或共享空间，集团或子机构】
     **/
    private async void QueryLabelClicked(object sender, EventArgs e)
    {
        if (grid_nav.WidthRequest != scrollView.WidthRequest)
        {
            grid_nav.WidthRequest = scrollView.WidthRequest;
            setBackgroundColor(sender);
        }
        else
        {
            Setcollapsed(sender);
        }



    }

    private void RemoveItem(string? id)
    {
        if (!string.IsNullOrEmpty(id))
        {
            for (int i = RegionRowList.Count - 1; i >= 0; i--)
            {
                var item = RegionRowList[i];
                if (id != item.title.id)
                {
                    RegionRowList.RemoveAt(i);
                }
            }
        }else
        {
            for (int i = RegionRowList.Count - 1; i >= 0; i--)
            {
                var item = RegionRowList[i];
                if (!string.IsNullOrEmpty(item.title.id))
                {
                    RegionRowList.RemoveAt(i);
                }
            }
        }

     
    
    }
    /**
     * 分组【组织】
     **/
    private async void GroupLabelClicked(object sender, EventArgs e)
    {



        ThreadHelper.Run(() =>
        {
            try
            {
                string url = $"/api/groups/menu?query={109}&type={0}";
                _ = Task.Factory.StartNew(() =>
                {
                    ThreadHelper.Run(async (object thread, object boxlayer, object dropdownControl) =>
                    {
                        try
                        {
                            object re = await baseRepository.getList(url);


                            returnData = JsonUtil.Current.DeserializeObject<List<BaseMenu>>(JsonUtil.Current.SerializeObject(re));
                            var llistdash = DigLeveTreeGetList(returnData, "//");
                            if (llistdash.Count() == 0)
                            {
                                DialogUtil.Current.Warning("没有找到分组！");
                                return;
                            }
                            FlyoutBase flyout = new FlyoutBase();
                            flyout.BackgroundColor = ColorUtil.HexColor("#ffffff");
                            var bindParam = new Dictionary<string, Object>();
                            bindParam.Add("complete", "selectdialog.selectedgroup");
                            var ContentGridPageQrScan = new ContentGridPageQrScan(bindParam, llistdash);









                            flyout.Content = ContentGridPageQrScan;
                            ((dynamic)boxlayer).Show(flyout);
                        }
                        catch (Exception)
                        {
                            DialogUtil.Current.Warning("组织加载失败");
                        }
                    });
                });
            }
            catch (Exception)
            {
                DialogUtil.Current.Warning("组织加载失败");
            }
        });


    }


    private async void dropdownControl_openPickerEvent(object? sender, EventArgs e)
    {

        try
        {
            string url = $"/api/groups/menu?query={109}&type={0}";


            ThreadHelper.Run(async () =>
            {

                object re = await baseRepository.getList(url);
                returnData = JsonUtil.Current.DeserializeObject<List<BaseMenu>>(JsonUtil.Current.SerializeObject(re));

                var thisGroup = ThreadHelper.app.SelectedGroup;

                var llistdash = returnData;
                if (llistdash == null||llistdash.Count() == 0)
                {
                    DialogUtil.Current.Warning("没有找到分组！");
                    return;
                }
                

                List<FlyoutPageItem> groupItems = new List<FlyoutPageItem>();

                ConvertItems(llistdash, groupItems);



                if (thisGroup != null)
                {
                    MsgBus.MsgDeviceGroupEvent(new GroupInputArg(thisGroup.id, thisGroup.name));
                }



                MsgBus.MsgEvent("selectgroup", selectgroup);




               


                switchGrid.InitData(groupItems,"/", new EventHandler<TappedEventArgs>((sender, e) =>
                {

                    
                    Console.WriteLine("此处有bug22222");
                    BaseMenu? selValue = (BaseMenu?)((GestureRecognizer)sender).BindingContext;

                    if (selValue == null)
                    {
                        DialogUtil.Current.Warning("分组不能为空");
                        return;
                    }

                    ProjectViewModel.HandleGroup(selValue.name, selValue.id);

                    MsgBus.MsgDeviceGroupEvent(new GroupInputArg(selValue?.id, selValue?.name));



                }));

                switchGrid.okAction = new Action<object>((selValue) => { 

                    BaseMenu menuValue = selValue as BaseMenu;
           
                    RemoveItem(menuValue.id);

             
                    var device_group = new BaseMenu();
                    device_group.id = menuValue.id;
                    device_group.name = menuValue.name;
                    device_group.parent = "/";
                    device_group.title = false;
                    dict_menu["this"] = device_group;



                    Console.WriteLine("此处有bug222222");
                    provideDevice(menuValue?.id);
                    

                    
                    dropdownControl.OptionItem = menuValue.name;
 
                });
            });




        }
        catch (Exception)
        {
            throw;
        }

    }

    private void selectgroup(object selectgroup)
    {

        if (dropdownControl != null)
            Console.WriteLine("此处有bug44444");

        BaseMenu menuValue = SettingUtil.SelectedGroup;

        RemoveItem(menuValue.id);

        dict_menu.Clear();
        var device_group = new BaseMenu();
        device_group.id = menuValue.id;
        device_group.name = menuValue.name;
        device_group.parent = "/";
        device_group.title = false;
        dict_menu["this"] = device_group;

        

        Console.WriteLine("此处有bug55555");
        provideDevice(SettingUtil.SelectedGroup?.id);

 
    }




    /// <summary>
    /// 绑定左滑事件
    /// </summary>
    private void QueryBoxViewTapped(object sender, EventArgs e)
    {
        if (grid_nav.WidthRequest != scrollView.WidthRequest)
        {
            grid_nav.WidthRequest = scrollView.WidthRequest;
        }
        else
        {
            setBackgroundColor(sender);
            grid_nav.WidthRequest = -1;
        }

    }

    private void setBackgroundColor(object sender)
    {
        var box = (BoxView)sender;
        box.BackgroundColor = ColorUtil.HexColor("#569aee");

    }

    private void Setcollapsed(object sender, bool isSelected = false)
    {
        var box = (BoxView)sender;
        box.BackgroundColor = ColorUtil.HexColor("#FFFFFF");

    }
    private void BoxSearchTapped(object sender, TappedEventArgs e)
    {




        {
            try
            {
                ThreadHelper.Run((object cthread, object boxlayerEle) =>
                {

                    try
                    {
                        FlyoutBase flyout = new FlyoutBase();
                        flyout.BackgroundColor = ColorUtil.HexColor("#ffffff");
                        var bindParam = new Dictionary<string, Object>();

                        bindParam.Add("gateway", 1);
                        bindParam.Add("status", -1);
 
                        var ContentGridPage = new ContentGridPage(1, bindParam, $"/api/device/project/{SettingUtil.SelProject.name}", provideDevice);
                        ContentGridPage.BindingContext = new DevicelistViewModel(new DeviceRepository());
                        flyout.Content = ContentGridPage;
                        ((dynamic)boxlayerEle).Show(flyout);
                    }
                    catch (Exception ex)
                    {
                        global::System.Diagnostics.Debug.WriteLine(ex);
                    }
                   

                });
            }
            catch (Exception ex)
            {
                global::System.Diagnostics.Debug.WriteLine(ex);
            }
        }
    }




    private async Task InitAysnc()
    {

    


        RegionRowList.Clear();
        dict_device_menu.Clear();

        var bodyAppearTask = Task.Factory.StartNew(() =>
        {
            string url = $"/api/dictionarys/device/type/data";


            _ = Task.Factory.StartNew(() =>
            {
                ThreadHelper.Run(async (object thread, object boxlayer, object dropdownControl) =>
                {
                    try
                    {
                        var re = await baseRepository.getList(url);

                        returnData = JsonUtil.Current.DeserializeObject<List<BaseMenu>>(JsonUtil.Current.SerializeObject(re));
                        var llistdash = returnData;
                        foreach (var item in llistdash)
                        {


                            RegionRowList.Add(new RegionRow { title = item, rows = new CollectionRows { } });
                        }


#if ANDROID
                        device_type.ItemsSource = RegionRowList;
#endif

                    }
                    catch (Exception ex)
                    {
                        ToastUtil.Current.Error(ex.Message);



                    }
                });

            })




                .ContinueWith(previous =>
                {
                    Dispatcher.Dispatch(() =>
                    {

                        indicator.IsRunning = false;

                        indicator.IsVisible = false ;
                       
                        MsgBus.MsgEvent("selectgroup", new Action<object>((args) => 
                          {

                            Console.WriteLine("此处有bug88888888");
                              ThreadHelper.Run(async (object thread, object boxlayer, object dropdownControl) =>
                              {
                                  dict_menu.Clear();
                                    var device_group = new BaseMenu();
                                    device_group.id = null;
                                    device_group.name = "设备";
                                    device_group.parent = null;
                                    device_group.title = null;
                                    dict_menu["this"] = device_group;
                                    provideDevice(null);
                                    /** 
                                       *先移除
                                       **/
                                    RemoveItem(null);

                                    Console.WriteLine("此处有bug22222222");
                                  tabBody.ScrollTo(0, 0);

                                  ((dynamic)dropdownControl).OptionItem = "设备";
                              });
                          }));

                        MsgBus.MsgEvent("selectgroup", new Action<object>((args) => {

        
                            ThreadHelper.Run(async (object thread, object boxlayer, object dropdownControl) =>
                            {
                                dict_device_menu.Clear();
                                string selsectDeviceGroup = $"/api/device/project/{SettingUtil.SelProject.name}/{SettingUtil.SelectedGroup?.id}/tree";

                                Console.WriteLine("此处有bug0000");

                                dict_menu.Clear();
                                var device_group = new BaseMenu();
                                device_group.id = SettingUtil.SelectedGroup?.id;
                                device_group.name = SettingUtil.SelectedGroup?.name;
                                device_group.parent = null;
                                device_group.title = null;
                                dict_menu["this"] = device_group;

     
                                RemoveItem(SettingUtil.SelectedGroup?.id);

                                Console.WriteLine("此处有bug888888");

                                tabBody.ScrollTo(0, 0);
                                ((dynamic)dropdownControl).OptionItem = SettingUtil.SelectedGroup?.name;
                            });
                        }));
                        MsgBus.MsgEvent("switchgrid", new Action<object>((args) =>
                        {
                            GroupInputArg group = (GroupInputArg)args;
                            if (dropdownControl != null)
                            {
                                dropdownControl.OptionItem = group.name;
                                MsgBus.MsgDeviceGroupEvent(new GroupInputArg(group?.id, group?.name));
                            }
                        }));

                        provideDevice(SettingUtil.SelectedGroup?.id);



                      
                    });
                });
        });


    }

    /*
       ***************************
      通过父亲和子孙 拟合为1个分组
      ***************************
         */
    private void ConvertItems(List<BaseMenu>  menus, List<FlyoutPageItem> items)
    {

        if (menus == null)
        {
            return;
        }
        foreach (var item in menus)
        {
            FlyoutPageItem flyvo = new FlyoutPageItem();


            flyvo.title = item.title;
            flyvo.enable = item.enable;
            flyvo.text = item.name;
            flyvo.id = item.id;
            flyvo.parent = item.parent;
            var children = new List<FlyoutPageItem>();
            ConvertItems(item.children, children);
            if (children != null && children.Count != 0)
            {
                flyvo.items = children;
            }

            items.Add(flyvo);

        }
    }

    private void InitializeComponent()
    {
        Shell.SetFlyoutBehavior(this, Microsoft.Maui.FlyoutBehavior.Disabled);
        Shell.SetNavBarHasShadow(this, true);
        Shell.SetNavBarIsVisible(this, false);
        NavigationPage.SetHasBackButton(this, false);

        var labelStyle = new Style(typeof(Label));
        labelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 14d });
        Resources.Add(labelStyle);

        var gridStyle = new Style(typeof(Grid));
        gridStyle.Setters.Add(new Setter
        {
            Property = VisualStateManager.VisualStateGroupsProperty,
            Value = new VisualStateGroupList
            {
                new VisualStateGroup
                {
                    Name = "CommonStates",
                    States =
                    {
                        new VisualState { Name = "Normal" },
                        new VisualState
                        {
                            Name = "Selected",
                            Setters = { new Setter { Property = VisualElement.BackgroundColorProperty, Value = Colors.Transparent } }
                        }
                    }
                }
            }
        });
        Resources.Add(gridStyle);

        var haschildTemplate = new DataTemplate(LoadHaschildTemplate);
        Resources.Add("haschildTemplate", haschildTemplate);
        var unhaschildTemplate = new DataTemplate(LoadUnhaschildTemplate);
        Resources.Add("unhaschildTemplate", unhaschildTemplate);
        var groupSelector = new GroupDataTemplateSelector
        {
            HaschildTemplate = haschildTemplate,
            UnhaschildTemplate = unhaschildTemplate
        };
        Resources.Add("groupDatalateSelector", groupSelector);

        var deviceTemplate = new DataTemplate(LoadDeviceTemplate);
        Resources.Add("deviceTemplate", deviceTemplate);
        var gatewayplcTemplate = new DataTemplate(LoadGatewayPlcTemplate);
        Resources.Add("gatewayplcTemplate", gatewayplcTemplate);
        var iosCenterTemplate = new DataTemplate(LoadIosCenterTemplate);
        Resources.Add("iosCenterTemplate", iosCenterTemplate);
        var deviceSelector = new DeviceManagerDataTemplateSelector
        {
            DeviceTemplate = deviceTemplate,
            GatewayPlcTemplate = gatewayplcTemplate,
            IosCenterTemplate = iosCenterTemplate
        };
        Resources.Add("deviceDatalateSelector", deviceSelector);

        // title view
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

        var backGrid = new Grid { ColumnDefinitions = { new ColumnDefinition(GridLength.Star) } };
        Grid.SetRow(backGrid, 0);
        Grid.SetColumn(backGrid, 0);
        var backButton = new ImageButton
        {
            Source = ImageSource.FromFile("back_white.png"),
            Aspect = Aspect.AspectFit,
            Scale = 0.6,
            Margin = new Thickness(-10, 0, 0, 0),
            HorizontalOptions = LayoutOptions.StartAndExpand,
            VerticalOptions = LayoutOptions.Center
        };
        Grid.SetColumn(backButton, 0);
        backGrid.Children.Add(backButton);
        titleGrid.Children.Add(backGrid);

        var backFrame = new Frame { BackgroundColor = Colors.Transparent };
        Grid.SetRow(backFrame, 0);
        Grid.SetColumn(backFrame, 0);
        var backTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
        backTap.Tapped += IbtnBack_Click;
        backFrame.GestureRecognizers.Add(backTap);
        titleGrid.Children.Add(backFrame);

        var titleSearchBox = new BoxView
        {
            Margin = new Thickness(0, 5),
            CornerRadius = new CornerRadius(15),
            Color = Color.FromArgb("#F6F6F4")
        };
        Grid.SetRow(titleSearchBox, 0);
        Grid.SetColumn(titleSearchBox, 1);
        titleGrid.Children.Add(titleSearchBox);

        var titleSearch = new HorizontalStackLayout { Margin = new Thickness(10, 0) };
        Grid.SetRow(titleSearch, 0);
        Grid.SetColumn(titleSearch, 1);
        var titleSearchTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
        titleSearchTap.Tapped += Search_Clicked;
        titleSearch.GestureRecognizers.Add(titleSearchTap);
        titleSearch.Children.Add(new Image
        {
            Source = ImageSource.FromFile("search_gray.png"),
            Scale = 0.7,
            Aspect = Aspect.Fill,
            VerticalOptions = LayoutOptions.Center
        });
        titleSearch.Children.Add(new Label
        {
            Text = "设备名称/编码",
            FontSize = 14,
            Margin = new Thickness(10, 0, 0, 0),
            TextColor = Colors.Black,
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Start
        });
        titleGrid.Children.Add(titleSearch);

        var titleScan = new StackLayout();
        Grid.SetRow(titleScan, 0);
        Grid.SetColumn(titleScan, 2);
        var titleScanTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
        titleScanTap.Tapped += Scan_Clicked;
        titleScan.GestureRecognizers.Add(titleScanTap);
        titleScan.Children.Add(new Image
        {
            Source = ImageSource.FromFile("scan.png"),
            Scale = 0.85,
            BackgroundColor = Colors.Transparent,
            HorizontalOptions = LayoutOptions.EndAndExpand,
            VerticalOptions = LayoutOptions.CenterAndExpand
        });
        titleGrid.Children.Add(titleScan);

        NavigationPage.SetTitleView(this, titleGrid);

        // page content
        var rootGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(new GridLength(52)),
                new RowDefinition(new GridLength(55)),
                new RowDefinition(new GridLength(40)),
                new RowDefinition(GridLength.Star)
            }
        };

        grid_nav = new Grid
        {
            Padding = new Thickness(10, 0),
            BackgroundColor = Color.FromArgb("#32AC38"),
            ColumnSpacing = 0,
            HeightRequest = 52,
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(60)),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(new GridLength(60))
            }
        };
        Grid.SetRow(grid_nav, 0);

        var navTitle = new Label
        {
            Text = "设备",
            FontSize = 14,
            HorizontalTextAlignment = TextAlignment.Start,
            TextColor = Colors.White,
            VerticalTextAlignment = TextAlignment.Center
        };
        Grid.SetRow(navTitle, 0);
        Grid.SetColumn(navTitle, 0);
        grid_nav.Children.Add(navTitle);

        var navSearchBox = new BoxView
        {
            Margin = new Thickness(0, 8),
            CornerRadius = new CornerRadius(15),
            Color = Color.FromArgb("#F6F6F4")
        };
        Grid.SetRow(navSearchBox, 0);
        Grid.SetColumn(navSearchBox, 1);
        grid_nav.Children.Add(navSearchBox);

        var navSearch = new HorizontalStackLayout { Margin = new Thickness(10, 0) };
        Grid.SetRow(navSearch, 0);
        Grid.SetColumn(navSearch, 1);
        var navSearchTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
        navSearchTap.Tapped += Search_Clicked;
        navSearch.GestureRecognizers.Add(navSearchTap);
        navSearch.Children.Add(new Image
        {
            Source = ImageSource.FromFile("search_gray.png"),
            Scale = 0.7,
            Aspect = Aspect.Fill,
            VerticalOptions = LayoutOptions.Center
        });
        navSearch.Children.Add(new Label
        {
            Text = "设备名称/编码",
            FontSize = 14,
            Margin = new Thickness(10, 0, 0, 0),
            TextColor = Colors.Black,
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.Start
        });
        grid_nav.Children.Add(navSearch);

        var navScan = new StackLayout();
        Grid.SetRow(navScan, 0);
        Grid.SetColumn(navScan, 2);
        var navScanTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
        navScanTap.Tapped += Scan_Clicked;
        navScan.GestureRecognizers.Add(navScanTap);
        navScan.Children.Add(new Image
        {
            Source = ImageSource.FromFile("scan.png"),
            Scale = 0.85,
            BackgroundColor = Colors.Transparent,
            HorizontalOptions = LayoutOptions.EndAndExpand,
            VerticalOptions = LayoutOptions.CenterAndExpand
        });
        grid_nav.Children.Add(navScan);
        rootGrid.Children.Add(grid_nav);

        var groupGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(GridLength.Star),
                new RowDefinition(new GridLength(1))
            },
            ColumnSpacing = 2,
            Padding = new Thickness(10, 0)
        };
        Grid.SetRow(groupGrid, 1);
        groupGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
        groupGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

        drapdownControl = new Label
        {
            Text = "请选择",
            TextColor = Colors.Black,
            FontSize = 14,
            HorizontalTextAlignment = TextAlignment.Start,
            VerticalTextAlignment = TextAlignment.Center
        };
        Grid.SetRow(drapdownControl, 0);
        Grid.SetColumn(drapdownControl, 0);
        Grid.SetColumnSpan(drapdownControl, 2);
        var dropdownTap = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
        dropdownTap.Tapped += dropdownControl_openPickerEvent;
        drapdownControl.GestureRecognizers.Add(dropdownTap);
        groupGrid.Children.Add(drapdownControl);

        var groupLabel = new Label
        {
            Text = "组织",
            TextColor = Colors.Green,
            FontSize = 14,
            VerticalTextAlignment = TextAlignment.Center,
            HorizontalTextAlignment = TextAlignment.End
        };
        Grid.SetRow(groupLabel, 0);
        Grid.SetColumn(groupLabel, 1);
        groupGrid.Children.Add(groupLabel);

        var divider = new StackLayout
        {
            HeightRequest = 1,
            BackgroundColor = Color.FromArgb("#EAEBEB")
        };
        Grid.SetRow(divider, 1);
        Grid.SetColumnSpan(divider, 2);
        groupGrid.Children.Add(divider);
        rootGrid.Children.Add(groupGrid);

        indicator = new ActivityIndicator
        {
            IsRunning = true,
            BackgroundColor = Colors.Transparent,
            Color = Color.FromArgb("#32AC38")
        };
        Grid.SetRow(indicator, 2);
        rootGrid.Children.Add(indicator);

        device_type = new CollectionView
        {
            Margin = new Thickness(5, 0, 5, 10),
            ItemTemplate = deviceSelector,
            IsGrouped = true,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
            SelectionMode = SelectionMode.Single,
            GroupHeaderTemplate = new DataTemplate(LoadGroupHeaderTemplate),
            ItemsLayout = new GridItemsLayout(ItemsLayoutOrientation.Vertical)
            {
                Span = 3,
                VerticalItemSpacing = 0,
                HorizontalItemSpacing = 0
            }
        };
        Grid.SetRow(device_type, 2);
        Grid.SetRowSpan(device_type, 2);
        device_type.SetBinding(ItemsView.ItemsSourceProperty, new Binding("RegionRowList"));
        device_type.SelectionChanged += Device_type_SelectionChanged;
        rootGrid.Children.Add(device_type);

        Content = rootGrid;
    }

}
