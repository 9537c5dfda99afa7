namespace AgriIotMaui.Model.DropData
{
    /// <summary>One choice of a drop-down list.</summary>
    public class DropDatum
    {
        public DropDatum(int value, string text)
        {
            Value = value;
            Text = text;
        }

        public int Value { get; }
        public string Text { get; }
    }
}
