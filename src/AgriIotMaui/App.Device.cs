using AgriIotMaui.Models.Service.Websocket.Messages;
using Microsoft.AspNetCore.SignalR.Client;

namespace AgriIotMaui
{
    public partial class App
    {
        static HubConnection realtime;

        /// <summary>
        /// The app's realtime client: connects to the server's device hub with the signed-in user's token and hands each
        /// device status it receives to the pages as the "NormalClientReceive" message.
        /// </summary>
        public static async Task ConnectRealtimeAsync()
        {
            if (realtime != null) await realtime.DisposeAsync();
            realtime = new HubConnectionBuilder()
                .WithUrl(AppSettings.BaseAddress + "hubs/device", o => o.AccessTokenProvider = () => Task.FromResult(MauiProgram.userInfos?.token))
                .WithAutomaticReconnect()
                .Build();
            realtime.On<NormalReceiveClientMessage>("NormalClientReceive", message =>
                Current.Dispatcher.Dispatch(() => MessagingCenter.Send((App)Current, "NormalClientReceive", message)));
            try { await realtime.StartAsync(); }
            catch (Exception) { Utils.ToastUtil.Message("实时连接失败"); }
        }
    }
}
