namespace AgriIotMaui.Control
{
    /// <summary>The date range chooser; it sends "DatesSelected" with the chosen dates (List&lt;DateTime&gt;).</summary>
    public class RangeDateSelector : ContentView
    {
    }

    /// <summary>The department chooser; it sends "SelectDept" with the chosen department (SDept).</summary>
    public class DeptSelectControl : ContentView
    {
    }
}
