/*
 * Page code-behind that loads its XAML layout, sets a fixed title and hides the Shell navigation
 * bar and back button.
 */
using AgriIotMaui.Pages.Home;
using AgriIotMaui.Pages.Home.Device;
using AgriIotMaui.Utils;
using AgriIotMaui.ViewModels;
using AgriIotMaui.Views;
using CommunityToolkit.Mvvm.Messaging;
using Newtonsoft.Json;
using System.Security.Authentication;

namespace AgriIotMaui.Pages.Device;

public partial class SingleChannelSFJPage : ContentPage
{
	public SingleChannelSFJPage()
	{
        
        // Must come before the lblTitle assignment, which needs the label built from the XAML.
        InitializeComponent();

        lblTitle.Text = "温室大棚";

        Shell.SetNavBarIsVisible(this, false);

        this.SetValue(NavigationPage.HasBackButtonProperty, false);
  


    }
}
