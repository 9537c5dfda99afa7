/*
 * Holds a popup frame's settings as bindable properties, so a page's control template can bind to
 * the title, its colour, the images, a template name and three related pages. The class has no
 * logic: each CLR property below only reads or writes its BindableProperty through GetValue and
 * SetValue, so XAML, bindings and code all share one stored value.
 */
namespace AgriIotMaui.Views
{
    /// <summary>A popup frame: its title, image and pages as a page's popup template sets them, over the content it puts in it.</summary>
    public class BasePopup : ContentView
    {
        public static readonly BindableProperty CurrentPopupImageProperty = BindableProperty.Create(nameof(CurrentPopupImage), typeof(ImageSource), typeof(BasePopup));
        /// <summary>
        /// CurrentPage, ParentPage and ReferencedPage hold references only; nothing in this class
        /// navigates to them or keeps them in step with each other.
        /// </summary>
        public static readonly BindableProperty CurrentPageProperty = BindableProperty.Create(nameof(CurrentPage), typeof(Page), typeof(BasePopup));
        public static readonly BindableProperty ParentPageProperty = BindableProperty.Create(nameof(ParentPage), typeof(Page), typeof(BasePopup));
        public static readonly BindableProperty PopupImageProperty = BindableProperty.Create(nameof(PopupImage), typeof(ImageSource), typeof(BasePopup));
        public static readonly BindableProperty PopupTitleProperty = BindableProperty.Create(nameof(PopupTitle), typeof(string), typeof(BasePopup));
        public static readonly BindableProperty ReferencedPageProperty = BindableProperty.Create(nameof(ReferencedPage), typeof(Page), typeof(BasePopup));
        public static readonly BindableProperty TemplateNameProperty = BindableProperty.Create(nameof(TemplateName), typeof(string), typeof(BasePopup));
        /// <summary>
        /// This is the only property given a default, black. The other seven are created without
        /// one, so they stay null until something sets them.
        /// </summary>
        public static readonly BindableProperty TitleColorProperty = BindableProperty.Create(nameof(TitleColor), typeof(Color), typeof(BasePopup), Colors.Black);

        /// <summary>
        /// Each wrapper is the CLR face of the BindableProperty above it, and carries the same name
        /// that nameof passed to Create.
        /// </summary>
        public ImageSource CurrentPopupImage { get => (ImageSource)GetValue(CurrentPopupImageProperty); set => SetValue(CurrentPopupImageProperty, value); }
        public Page CurrentPage { get => (Page)GetValue(CurrentPageProperty); set => SetValue(CurrentPageProperty, value); }
        public Page ParentPage { get => (Page)GetValue(ParentPageProperty); set => SetValue(ParentPageProperty, value); }
        public ImageSource PopupImage { get => (ImageSource)GetValue(PopupImageProperty); set => SetValue(PopupImageProperty, value); }
        public string PopupTitle { get => (string)GetValue(PopupTitleProperty); set => SetValue(PopupTitleProperty, value); }
        public Page ReferencedPage { get => (Page)GetValue(ReferencedPageProperty); set => SetValue(ReferencedPageProperty, value); }
        public string TemplateName { get => (string)GetValue(TemplateNameProperty); set => SetValue(TemplateNameProperty, value); }
        public Color TitleColor { get => (Color)GetValue(TitleColorProperty); set => SetValue(TitleColorProperty, value); }
    }
}
