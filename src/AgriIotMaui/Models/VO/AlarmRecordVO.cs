/*
 * Turns an alarm record from the server into the values its card and details page bind to. From
 * copies most fields one to one, choosing the level colour and making each image path a full
 * address.
 */
using AgriIotMaui.Model;

namespace AgriIotMaui.Models.VO
{
    /// <summary>An alarm record as its card and its details page show it.</summary>
    public class AlarmRecordVO
    {
        public string Name { get; set; }
        /// <summary>
        /// Set only by From, from the alarm's numeric level.
        /// </summary>
        public Color LevelColor { get; set; }
        public string AlarmTime { get; set; }
        public string CategoryStr { get; set; }
        public string TypeStr { get; set; }
        public string LevelStr { get; set; }
        public string Source { get; set; }
        public string Content { get; set; }
        public string StatusStr { get; set; }
        public string Acker { get; set; }
        public string AckTime { get; set; }
        public string Handler { get; set; }
        public string HandleTime { get; set; }
        public string HandleContent { get; set; }
        public List<string> ImagePaths { get; set; }
        public int GradeScore { get; set; }
        public string GradeTime { get; set; }

        /// <summary>
        /// Level 3 or above gives red, 2 gives orange, and any other level (1, 0 or below) black.
        /// An image path "/img/a.png" gets the base address put in front, one starting with "http"
        /// is kept, and a null list becomes an empty one.
        /// </summary>
        public static AlarmRecordVO From(Alarms a) => new AlarmRecordVO
        {
            Name = a.devName,
            LevelColor = a.alarmLevel >= 3 ? Colors.Red : a.alarmLevel == 2 ? Colors.Orange : Colors.Black,
            AlarmTime = a.createTime,
            CategoryStr = a.alarmCategoryName,
            TypeStr = a.alarmTypeName,
            LevelStr = a.alarmLevelName,
            Source = a.source,
            Content = a.content,
            StatusStr = a.statusName,
            Acker = a.acker,
            AckTime = a.ackTime,
            Handler = a.handler,
            HandleTime = a.handleTime,
            HandleContent = a.handleContent,
            // The server names images by their path under its address.
            ImagePaths = a.imagePaths?.Select(p => p.StartsWith("http") ? p : AppSettings.BaseAddress + p).ToList() ?? new List<string>(),
            GradeScore = a.gradeScore,
            GradeTime = a.gradeTime,
        };
    }
}
