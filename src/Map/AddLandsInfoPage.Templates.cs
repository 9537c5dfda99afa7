using AgriIotMaui.Net;

namespace AgriIotMaui.Pages.Map
{
    public partial class AddLandsInfoPage
    {
        readonly AgriIotApiClient agriIotApiClient = new AgriIotApiClient();

        /// <summary>A row of the organisation tree for a node with children: its name and an arrow.</summary>
        sealed class HasChildTemplateLoader
        {
            public AddLandsInfoPage root;

            public object LoadDataTemplate()
            {
                var row = new Grid { Padding = new Thickness(10, 0), HeightRequest = 44, ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) } };
                var name = new Label { TextColor = Colors.Black, VerticalTextAlignment = TextAlignment.Center };
                name.SetBinding(Label.TextProperty, "orgName");
                row.Add(name, 0, 0);
                row.Add(new Label { Text = "›", TextColor = Colors.Gray, VerticalTextAlignment = TextAlignment.Center }, 1, 0);
                return row;
            }
        }

        /// <summary>A leaf row of the organisation tree: its name.</summary>
        sealed class UnhasChildTemplateLoader
        {
            public AddLandsInfoPage root;

            public object LoadDataTemplate()
            {
                var name = new Label { Padding = new Thickness(10, 0), HeightRequest = 44, TextColor = Colors.Black, VerticalTextAlignment = TextAlignment.Center };
                name.SetBinding(Label.TextProperty, "orgName");
                return name;
            }
        }

        /// <summary>The page's popup frame: a white box that holds its content.</summary>
        sealed class BasePopupTemplateLoader
        {
            public AddLandsInfoPage root;

            public object LoadDataTemplate() => new ContentView { BackgroundColor = Colors.White, Padding = 10 };
        }
    }
}
