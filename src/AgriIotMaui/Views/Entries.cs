namespace AgriIotMaui.Views
{
    /// <summary>The app's entry: a plain Entry with the app's look.</summary>
    public class CustomEntry : Entry
    {
    }

    /// <summary>An entry whose clear button shows while it has text.</summary>
    public class ClearEntry : Entry
    {
        public ClearEntry()
        {
            ClearButtonVisibility = ClearButtonVisibility.WhileEditing;
        }
    }

    /// <summary>A multi-line editor with the app's look.</summary>
    public class ClearEditor : Editor
    {
    }

    /// <summary>A date picker with the app's look.</summary>
    public class ClearDatePicker : DatePicker
    {
    }
}
