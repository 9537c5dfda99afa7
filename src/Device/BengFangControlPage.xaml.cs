/*
 * Drives a two-motor pump control page: it mirrors each motor's running state into a pair of open
 * and close switch models and lists live power and pressure readings. Device messages reach
 * HandleReceiveMessage through a MessagingCenter subscription made in OnAppearing and dropped in
 * OnDisappearing, and each message refreshes _lastUpdateTime. Taps go through Switch_Toggled,
 * which flips a switch, clears its partner and calls SendBengFangControlCommandAsync. That method
 * posts over HTTP only while the last message is under ten seconds old; otherwise it stops the
 * spinner, shows a timeout popup and turns the switch back off.
 */
using AgriIotMaui.Models;
using AgriIotMaui.Models.Service.Http;
using AgriIotMaui.Models.Service.Websocket.Messages;
using AgriIotMaui.Models.Service.Websocket.Types;
using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Threading.Tasks;
using CommunityToolkit.Maui.Views;

namespace AgriIotMaui.Pages.Device;

public partial class BengFangControlPage : ContentPage
{
    private HttpService? _httpService;
    private HttpDataTreeResponse? _bengfangDevice;
    private long? _lastUpdateTime;  // 最后更新时间
    private const int TIMEOUT_SECONDS = 10;  // 超时时间10秒
    
    // 电机1的独立模型
    private BengFangControlModel _oneElecOpenModel;
    private BengFangControlModel _oneElecCloseModel;
    
    // 电机2的独立模型
    private BengFangControlModel _twoElecOpenModel;
    private BengFangControlModel _twoElecCloseModel;

    public BengFangControlModel OneElecOpenModel => _oneElecOpenModel;
    public BengFangControlModel OneElecCloseModel => _oneElecCloseModel;
    public BengFangControlModel TwoElecOpenModel => _twoElecOpenModel;
    public BengFangControlModel TwoElecCloseModel => _twoElecCloseModel;
    
    public BengFangControlPage(HttpDataTreeResponse device)
    {
        InitializeComponent();
        NavigationPage.SetHasBackButton(this, false);
        _httpService = new HttpService();
        
        // 初始化所有切换开关的模型
        _oneElecOpenModel = new BengFangControlModel 
        { 
            Name = "一号电机开", 
            BooleanValue = false,
            Indicator = indicator_1
        };
        // Both models of a motor share one indicator, so a change made through either switch shows
        // on the same spinner.
        _oneElecCloseModel = new BengFangControlModel 
        { 
            Name = "一号电机关", 
            BooleanValue = false,
            Indicator = indicator_1
        };
        _twoElecOpenModel = new BengFangControlModel 
        { 
            Name = "二号电机开", 
            BooleanValue = false,
            Indicator = indicator_2
        };
        _twoElecCloseModel = new BengFangControlModel 
        { 
            Name = "二号电机关", 
            BooleanValue = false,
            Indicator = indicator_2
        };
        // The page is its own binding context, so XAML reaches the switch models and the reading
        // list through the public properties; this is set after the models exist so those bindings
        // never read null.
        this.BindingContext = this;
       
        if (device != null)
        {
            _bengfangDevice = device;
            Loading.Instance.BringToFront();
        }
    }

    private async void HandleReceiveMessage(NormalReceiveClientMessage message)
    {
        // Messages for other devices are ignored; the match is against the code stored under the
        // Device_Code preference.
        if (message.ObjectId == Preferences.Default.Get("Device_Code",""))
        {
            // The content is turned back into JSON and parsed twice: once into the typed message
            // for the switch and sync flags, and once into a dictionary for the raw readings by
            // key.
            var content = JsonSerializer.Serialize(message.Content);
            var data = JsonSerializer.Deserialize<BengFangReceiveMessage>(content);

            var deviceData = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(content);
            // Refreshing this stamp keeps SendBengFangControlCommandAsync willing to send for the
            // next ten seconds.
            _lastUpdateTime = DateTimeOffset.Now.ToUnixTimeSeconds();
 
            // 更新开关状态
            bool litem_1 = data!.Litemlist.Length >= 1 ? data.Litemlist[0] : false;
            // A short Litemlist counts missing motors as stopped; for example, an array holding
            // one true gives motor 1 running and motor 2 stopped.
            bool litem_2 = data!.Litemlist.Length >= 2 ? data.Litemlist[1] : false;

            // 更新电机1开关状态
            _oneElecOpenModel!.BooleanValue = litem_1;
            // The close switch always shows the opposite of the open switch, so each pair reflects
            // one boolean.
            _oneElecCloseModel!.BooleanValue = !litem_1;
            
            // 更新电机2开关状态
            _twoElecOpenModel!.BooleanValue = litem_2;
            _twoElecCloseModel!.BooleanValue = !litem_2;
        
            // 更新指示器状态
            indicator_1.IsRunning = !data!.Elec1Snyc;
            // The spinner keeps turning and the colour stays red until the device reports that
            // motor as synced; a synced motor shows a still, green indicator.
            indicator_2.IsRunning = !data!.Elec2Snyc;
            
            indicator_1.Color = data!.Elec1Snyc ? Colors.Green : Colors.Red;
            indicator_2.Color = data!.Elec2Snyc ? Colors.Green : Colors.Red;

            // Only the previous readings go; the four switch models added in OnAppearing stay.
            foreach (var reading in bengFangModel.Where(m => m.Indicator == null).ToList()) bengFangModel.Remove(reading);
            // Each key must be present in the message, since the dictionary indexer throws
            // KeyNotFoundException for a missing key.
            bengFangModel.Add(new BengFangControlModel{Name = "1号电机有功功率",PropName = "Elec_J1_h0019",Value = deviceData!["Elec_J1_h0019"].ToString()!,Unit = "kW"});
            bengFangModel.Add(new BengFangControlModel{Name = "2号电机有功功率",PropName = "Elec_J2_h0019",Value = deviceData!["Elec_J2_h0019"].ToString()!,Unit = "kW"});
            bengFangModel.Add(new BengFangControlModel{Name = "马达有功功率总计",PropName = "Elec_TotalPower_h0019",Value = deviceData!["Elec_TotalPower_h0019"].ToString()!,Unit = "kW"});
            bengFangModel.Add(new BengFangControlModel{Name = "出口压力",PropName = "MJYL",Value = deviceData!["MJYL"].ToString()!,Unit = "Mpa"});

         }
    }
     /// <summary>
     /// Backs NormalModel: the four switch models, which have an Indicator, come first, and the
     /// reading rows, which have none, follow; each reading refresh removes rows by that null
     /// Indicator.
     /// </summary>
     private ObservableCollection<BengFangControlModel> bengFangModel = new ObservableCollection<BengFangControlModel>
    {
    
    };

    public ObservableCollection<BengFangControlModel> NormalModel => bengFangModel;

    protected override void OnAppearing()
    {
        base.OnAppearing();
        if (_bengfangDevice != null)
        {
            _lastUpdateTime = DateTimeOffset.Now.ToUnixTimeSeconds();  // 初始化时间
            // Subscribed on every appearance and removed in OnDisappearing, so device messages are
            // handled only while the page is shown.
            MessagingCenter.Subscribe<App, NormalReceiveClientMessage>(this, "NormalClientReceive", (sender, message) =>
            {
                HandleReceiveMessage(message);
           });
            
            // 设置模型属性
            _oneElecOpenModel.PropName = _bengfangDevice.Props[2].Attributes["RegisterCode"];
            _oneElecCloseModel.PropName = _bengfangDevice.Props[1].Attributes["RegisterCode"];
            _twoElecOpenModel.PropName = _bengfangDevice.Props[5].Attributes["RegisterCode"];
            _twoElecCloseModel.PropName = _bengfangDevice.Props[6].Attributes["RegisterCode"];
            
           // 添加开关到集合中
            bengFangModel.Clear();
            bengFangModel.Add(_oneElecOpenModel);
            bengFangModel.Add(_oneElecCloseModel);
            bengFangModel.Add(_twoElecOpenModel);
            bengFangModel.Add(_twoElecCloseModel);

            // 放入容器
            this.lblTitle.Text = _bengfangDevice.Name;
        }
    }

    private void IbtnBack_Click(object sender, EventArgs e)
    {
        Navigation.PopAsync();
    }

    private void IbtnMore_Click(object sender, EventArgs e)
    {
        
    }

    private async void Switch_Toggled(object sender, EventArgs e)
    {
        if (sender is Grid grid)
        {
            // Known switch grids map straight to their models; any other grid falls back to its
            // BindingContext, which for a reading row has no Indicator and so is ignored below.
            var model = grid == sw_open_1 ? _oneElecOpenModel : grid == sw_close_1 ? _oneElecCloseModel : grid == sw_open_2 ? _twoElecOpenModel
                : grid == sw_close_2 ? _twoElecCloseModel : grid.BindingContext as BengFangControlModel;
            if (model?.Indicator != null)
            {
                // The value flips before the command is sent, so the switch moves at once; on
                // timeout SendBengFangControlCommandAsync turns it back off.
                model.BooleanValue = !model.BooleanValue;
                // 先亮起灯(转圈)
                model.Indicator!.IsRunning = true;
                // 如果开的开关打开了, 则找到对应的关的开关, 给它关闭
                if (model.Name == "一号电机开" && model.BooleanValue)
                {
                    // Turning either side of a pair on clears the other, so a tap cannot leave a
                    // motor's open and close switches both on.
                    _oneElecCloseModel!.BooleanValue = false;
                }
                else if (model.Name == "一号电机关" && model.BooleanValue)
                {
                    _oneElecOpenModel!.BooleanValue = false;
                }
                else if (model.Name == "二号电机开" && model.BooleanValue)
                {
                    _twoElecCloseModel!.BooleanValue = false;
                }
                else if (model.Name == "二号电机关" && model.BooleanValue)
                {
                    _twoElecOpenModel!.BooleanValue = false;
                }

                switch (model.Name)
                {
                    case "一号电机开":
                    case "一号电机关":
                    {
                        // Each switch of motor 1 sends its own register with its new value.
                        await SendBengFangControlCommandAsync(model.PropName!, model, model.BooleanValue);
                        break;
                    }
                    case "二号电机开":
                    case "二号电机关":
                    {
                        // Motor 2 follows the same rule.
                        await SendBengFangControlCommandAsync(model.PropName!, model, model.BooleanValue);
                        break;
                    }
                }
            }
        }
    }

    private async Task SendBengFangControlCommandAsync(string propName, BengFangControlModel model,bool booleanValue)
    {
        // 检查是否有超时
        var currentTime = DateTimeOffset.Now.ToUnixTimeSeconds();
        // Sends only if a message arrived less than ten seconds ago: with the last update at 100
        // and now at 109, the gap of 9 passes, but at 110 it fails. With no stamp at all, the
        // timeout branch runs.
        if (_lastUpdateTime.HasValue && currentTime - _lastUpdateTime.Value < TIMEOUT_SECONDS)
        {   
            // Only switching on sends anything; turning a switch off changes only the page.
            if (booleanValue)
            {
                  var entity = new SendBengFangControlCommandEntity();
                  entity.PropName = propName;
                  entity.PropValue = booleanValue;
                  // The entity travels as a JSON string inside the content entry, next to the
                  // command type.
                  var jsonEntity = JsonSerializer.Serialize(entity);
                  var data = new Dictionary<string, object>
                  {
                        { "commandType",CommandType.BengFangControl },
                        { "content",jsonEntity}
                  };
                  await _httpService!.SendBengFangControlCommand(data);
            }
        }
        else
        {
            // On timeout the spinner stops and the tapped switch is turned back off; its partner,
            // already cleared in Switch_Toggled, stays off.
            model.Indicator!.IsRunning = false;
            var popup = new CdWdWateringControlPopup("注意, 超时指令", "设备10秒断联关闭, 请重新控制", model.Indicator!);
            this.ShowPopup(popup);
            switch (model.Name)
            {
                case "一号电机开":
                {
                    _oneElecOpenModel.BooleanValue = false;
                    break;
                }
                case "一号电机关":
                {
                    _oneElecCloseModel.BooleanValue = false;
                    break;
                }
                case "二号电机开":
                {
                    _twoElecOpenModel.BooleanValue = false;
                    break;
                }
                case "二号电机关":
                {
                    _twoElecCloseModel.BooleanValue = false;
                    break;
                }
            }
        }
    }
        protected override void OnDisappearing()
    {
        base.OnDisappearing();
        MessagingCenter.Unsubscribe<App, NormalReceiveClientMessage>(this,"NormalClientReceive");
    }

    public void ShowPopup(AbstractVideoRayPopup popup)
    {
        // The cast to the toolkit Popup type makes this call bind to the CommunityToolkit page
        // extension rather than back to this method.
        this.ShowPopup((CommunityToolkit.Maui.Views.Popup)popup);
    }

}
