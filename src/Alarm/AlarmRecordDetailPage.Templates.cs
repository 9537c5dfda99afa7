using AgriIotMaui.Models.VO;

namespace AgriIotMaui.Pages.Alarm;

public partial class AlarmRecordDetailPage
{
    /// <summary>Shows one alarm record: its fields, acknowledgement, handling and score (out of 5 stars).</summary>
    public AlarmRecordDetailPage(AlarmRecordVO record) : this()
    {
        BindingContext = record;
        star_images.ItemsSource = Enumerable.Range(1, 5).Select(i => i <= record.GradeScore ? "star_full.png" : "star_empty.png").ToList();
    }

    /// <summary>One handling image, from its path.</summary>
    private object LoadImageItemTemplate()
    {
        var image = new Image { WidthRequest = 60, HeightRequest = 60, Aspect = Aspect.AspectFill };
        image.SetBinding(Image.SourceProperty, ".");
        return image;
    }

    /// <summary>One star of the score, full or empty.</summary>
    private object LoadStarItemTemplate()
    {
        var star = new Image { WidthRequest = 24, HeightRequest = 24 };
        star.SetBinding(Image.SourceProperty, ".");
        return star;
    }
}
