/*
 * Holds constants shared by the system pages: the command names passed to Util.GetData and
 * Util.GetData_Jarray, a table of trigger conditions with how many value rows each needs, and the
 * alarm levels with their display names.
 */
namespace AgriIotMaui.Pages.System
{
    public static class Constants
    {
        /// <summary>The names of the server's commands.</summary>
        public static class objCommands
        {
            /// <summary>
            /// The linkage pages use pointList, linkageList and linkageAdd from this set.
            /// </summary>
            public const string taskList = "task_list";
            public const string taskAdd = "task_add";
            public const string taskRules = "task_rules";
            public const string taskSave = "task_save";
            public const string taskDelete = "task_delete";
            public const string orgList = "org_list";
            public const string contactList = "contact_list";
            public const string pointList = "point_list";
            public const string userList = "user_list";
            public const string linkageList = "linkage_list";
            public const string linkageAdd = "linkage_add";
            public const string linkageDelete = "linkage_delete";
            public const string linkageCommand = "linkage_command";
        }

        public class ConditionalOperator
        {
            /// <summary>
            /// value is the condition's code as a string, and showIndex is its count of value rows.
            /// </summary>
            public string value { get; set; }
            public int showIndex { get; set; }
        }

        /// <summary>Each trigger condition and how many value rows (A, B, 时间…) it needs.</summary>
        public static readonly List<ConditionalOperator> ConditionalOperators = new List<ConditionalOperator>
        {
            new ConditionalOperator { value = "1", showIndex = 1 },
            new ConditionalOperator { value = "2", showIndex = 1 },
            new ConditionalOperator { value = "5", showIndex = 2 },
            new ConditionalOperator { value = "6", showIndex = 2 },
            new ConditionalOperator { value = "7", showIndex = 3 },
        };

        public class AlarmLevel
        {
            /// <summary>
            /// ID is the numeric level and Name is its display text.
            /// </summary>
            public int ID { get; set; }
            public string Name { get; set; }
        }

        /// <summary>
        /// Three levels, with IDs 1 to 3 in ascending order.
        /// </summary>
        public static readonly List<AlarmLevel> AlarmLevels = new List<AlarmLevel>
        {
            new AlarmLevel { ID = 1, Name = "一般" },
            new AlarmLevel { ID = 2, Name = "重要" },
            new AlarmLevel { ID = 3, Name = "紧急" },
        };
    }
}
