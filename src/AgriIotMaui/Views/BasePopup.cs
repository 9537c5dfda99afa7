namespace AgriIotMaui.Views
{
    /// <summary>A popup frame: a title bar (image and title) over the content that a page puts in it.</summary>
    public class BasePopup : ContentView
    {
        public static readonly BindableProperty CurrentPopupImageProperty = BindableProperty.Create(nameof(CurrentPopupImage), typeof(ImageSource), typeof(BasePopup));
        public static readonly BindableProperty CurrentPageProperty = BindableProperty.Create(nameof(CurrentPage), typeof(Page), typeof(BasePopup));
        public static readonly BindableProperty ParentPageProperty = BindableProperty.Create(nameof(ParentPage), typeof(Page), typeof(BasePopup));
        public static readonly BindableProperty PopupImageProperty = BindableProperty.Create(nameof(PopupImage), typeof(ImageSource), typeof(BasePopup));
        public static readonly BindableProperty PopupTitleProperty = BindableProperty.Create(nameof(PopupTitle), typeof(string), typeof(BasePopup));
        public static readonly BindableProperty ReferencedPageProperty = BindableProperty.Create(nameof(ReferencedPage), typeof(Page), typeof(BasePopup));
        public static readonly BindableProperty TemplateNameProperty = BindableProperty.Create(nameof(TemplateName), typeof(string), typeof(BasePopup));
        public static readonly BindableProperty TitleColorProperty = BindableProperty.Create(nameof(TitleColor), typeof(Color), typeof(BasePopup), Colors.Black);

        public ImageSource CurrentPopupImage { get => (ImageSource)GetValue(CurrentPopupImageProperty); set => SetValue(CurrentPopupImageProperty, value); }
        public Page CurrentPage { get => (Page)GetValue(CurrentPageProperty); set => SetValue(CurrentPageProperty, value); }
        public Page ParentPage { get => (Page)GetValue(ParentPageProperty); set => SetValue(ParentPageProperty, value); }
        public ImageSource PopupImage { get => (ImageSource)GetValue(PopupImageProperty); set => SetValue(PopupImageProperty, value); }
        public string PopupTitle { get => (string)GetValue(PopupTitleProperty); set => SetValue(PopupTitleProperty, value); }
        public Page ReferencedPage { get => (Page)GetValue(ReferencedPageProperty); set => SetValue(ReferencedPageProperty, value); }
        public string TemplateName { get => (string)GetValue(TemplateNameProperty); set => SetValue(TemplateNameProperty, value); }
        public Color TitleColor { get => (Color)GetValue(TitleColorProperty); set => SetValue(TitleColorProperty, value); }

        public BasePopup()
        {
            // The title bar binds to this popup's own properties; the page's content goes below it.
            ControlTemplate = new ControlTemplate(() =>
            {
                var image = new Image { WidthRequest = 18, HeightRequest = 18 };
                image.SetBinding(Image.SourceProperty, new Binding(nameof(PopupImage), source: this));
                var title = new Label { FontSize = 15, VerticalOptions = LayoutOptions.Center };
                title.SetBinding(Label.TextProperty, new Binding(nameof(PopupTitle), source: this));
                title.SetBinding(Label.TextColorProperty, new Binding(nameof(TitleColor), source: this));
                var presenter = new ContentPresenter();
                Grid.SetRow(presenter, 1);
                return new Grid
                {
                    BackgroundColor = Colors.White,
                    RowDefinitions = { new RowDefinition(new GridLength(40)), new RowDefinition(GridLength.Star) },
                    Children = { new HorizontalStackLayout { Spacing = 10, Padding = new Thickness(10, 0), Children = { image, title } }, presenter }
                };
            });
        }
    }
}
