using Newtonsoft.Json.Linq;

namespace AgriIotMaui.Model
{
    /// <summary>One alarm of the history list, as the server sends it in Data.list.</summary>
    public class Alarms
    {
        public long id { get; set; }
        public string devEui { get; set; }
        public string devImei { get; set; }
        public string devName { get; set; }
        public int devMon { get; set; }
        public int devType { get; set; }
        public int alarmLevel { get; set; }
        public string alarmLevelName { get; set; }
        public string alarmCategoryName { get; set; }
        public string alarmTypeName { get; set; }
        public string createTime { get; set; }
        public string source { get; set; }
        public string content { get; set; }
        /// <summary>0 未响应, 1 已响应, 2 已处理, 3 已评价, 4 已忽略.</summary>
        public int status { get; set; }
        public string statusName { get; set; }
        public string acker { get; set; }
        public string ackTime { get; set; }
        public string handler { get; set; }
        public string handleTime { get; set; }
        public string handleContent { get; set; }
        public List<string> imagePaths { get; set; }
        public int gradeScore { get; set; }
        public string gradeTime { get; set; }
    }

    /// <summary>The filters of the alarm page; "全部" in a field means no filter.</summary>
    public class AlarmQuery
    {
        public string Category { get; set; }
        public string Level { get; set; }

        public static AlarmQuery Default(string allText) => new AlarmQuery { Category = allText, Level = allText };
    }

    /// <summary>The body of the alarm history query (15 a page on the history page).</summary>
    public class AlarmHistoryQuery
    {
        public long DeptId { get; set; }
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
        public long GroupId { get; set; }
        public string Sorter { get; set; }
        public int AlarmCategory { get; set; }
        public int AlarmLevel { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public bool Ascending { get; set; }
        public string SearchText { get; set; }

        /// <summary>The first page of the signed-in user's whole group, newest first, with no filter.</summary>
        public static AlarmHistoryQuery Default()
        {
            var dept = DeptRecords.GetCurrentDept();
            return new AlarmHistoryQuery { DeptId = dept.Group.id, GroupId = dept.Group.id, PageIndex = 1, PageSize = 15, Sorter = "createTime" };
        }
    }

    /// <summary>The reply of IotAngelClient: Code 0 is success, Data holds the result.</summary>
    public class PostResult
    {
        public int Code { get; set; }
        public string Msg { get; set; }
        public JObject Data { get; set; }
    }

    public class Groups
    {
        public long id { get; set; }
        public string name { get; set; }
    }

    public class SDept
    {
        public string nm { get; set; }
    }

    /// <summary>The group the signed-in user works in; no department is chosen, so queries cover the whole group.</summary>
    public static class DeptRecords
    {
        public class DeptRecord
        {
            public Groups Group { get; set; }
            public Groups CurrentDepartment { get; set; }
        }

        public static DeptRecord GetCurrentDept()
        {
            var user = MauiProgram.userInfos;
            long.TryParse(user?.orgId, out var orgId);
            return new DeptRecord { Group = new Groups { id = orgId, name = user?.orgName } };
        }
    }

    /// <summary>The alarm categories and levels that the server knows; key 0 "全部" means any.</summary>
    public static class AlarmDict
    {
        public static readonly Dictionary<string, string> Categories = new()
        {
            ["0"] = "全部", ["1"] = "设备离线", ["2"] = "阈值报警", ["3"] = "设备故障",
        };

        public static readonly Dictionary<int, string> Levels = new()
        {
            [0] = "全部", [1] = "一般", [2] = "重要", [3] = "紧急",
        };
    }

    public static class AlarmDateExtensions
    {
        public static string ToAtStartOfDay(this DateTime? date) => date?.Date.ToString("yyyy-MM-dd 00:00:00");

        public static string ToAtEndOfDay(this DateTime? date) => date?.Date.ToString("yyyy-MM-dd 23:59:59");
    }
}
