// Stand-in for the phone platform: runs the app in a console. It prints the page it shows; a person types commands.
using AgriIotMaui.Host;

var host = HeadlessHost.Start();
CommunityToolkit.Maui.Alerts.Toast.Showing += text => Console.WriteLine("[提示] " + text);
Console.WriteLine($"服务器: {AgriIotMaui.AppSettings.BaseAddress}");
Console.WriteLine("命令: type N 文字 (日期 yyyy-MM-dd) | tap N (按钮、开关、可点处; 输入框: 聚焦) | select N 序号 (列表、选择) | back | show | quit");
List<(Element element, string text)> outline = null;
void Show()
{
    if (HeadlessHost.DialogOpen) return; // the dialog's question stays the last thing shown
    var page = host.CurrentPage;
    Console.WriteLine($"==== {page?.GetType().Name} {page?.Title}");
    outline = Ui.Outline(page);
    for (int i = 0; i < outline.Count; i++) Console.WriteLine($"{i,3}: {outline[i].text}");
}
Show();
string line;
while ((line = Console.ReadLine()) != null)
{
    if (HeadlessHost.Answered(line)) { await Task.Delay(300); Show(); continue; }
    var parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
    if (parts.Length == 0) continue;
    try
    {
        Element Target() => outline[int.Parse(parts[1])].element;
        switch (parts[0])
        {
            case "quit": return;
            case "show": break;
            case "back":
                // As the phone's back: a popup closes, a modal page goes, else the page goes back.
                var top = host.CurrentPage;
                if (top is ContentPage { Content: CommunityToolkit.Maui.Views.Popup popup }) popup.Close();
                else if (top.Navigation.ModalStack.Contains(top)) await top.Navigation.PopModalAsync();
                else await top.Navigation.PopAsync();
                break;
            case "type": Ui.Type(Target(), parts.Length > 2 ? parts[2] : ""); break;
            case "tap": Ui.Tap(Target()); break;
            case "select": Ui.Select(Target(), int.Parse(parts[2])); break;
            default: Console.WriteLine("?"); continue;
        }
        await Task.Delay(300);
    }
    catch (Exception ex) { Console.WriteLine("错误: " + ex.Message); }
    Show();
}
