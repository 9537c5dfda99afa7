using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace AgriIotMaui.Models
{
    /// <summary>A linkage program (联动程序) or one of its controlled points.</summary>
    public class SeriaLinkageCmdView
    {
        public int Sid { get; set; }
        public int Index { get; set; }
        public string Name { get; set; }
        public string OrgId { get; set; }
        public string StrLinkageLogic { get; set; }
        /// <summary>The trigger point of a program, or the controlled point of a row.</summary>
        public int ReferenceId { get; set; }
        public string DeviceId { get; set; }
        public string DeviceName { get; set; }
        public string DeviceCode { get; set; }
        public string PointName { get; set; }
        public string ParamA { get; set; }
        public string ParamB { get; set; }
        /// <summary>2: the logic needs both A and B.</summary>
        public int MeasureType { get; set; }
        [JsonIgnore] public DevicePointPopupData DevicePointData { get; set; }
        public ObservableCollection<SeriaLinkageCmdView> LinkagePoints { get; set; }
    }

    public class EditPageCondition : SeriaLinkageCmdView
    {
        public int PointType { get; set; }
        public int DataLength { get; set; }
        public int CollectionType { get; set; }
        public bool LinkageLogicJudg { get; set; }
    }

    /// <summary>The points a linkage page offers, with the one chosen.</summary>
    public class DevicePointPopupData
    {
        public SettiinRuleList SettiinRuleList { get; set; } = new SettiinRuleList();
        public int SelectPoint { get; set; } = -1;
        public string DeviceCode { get; set; }
        /// <summary>"1": a single threshold (A &gt;); otherwise A and B.</summary>
        public string MeasuringType { get; set; } = "1";
        public int PointSettingType { get; set; }
        [JsonIgnore] public List<EditPageConditionMetroItem> DevicePointList => SettiinRuleList?.MetroItem;
    }

    public class SettiinRuleList
    {
        public List<EditPageConditionMetroItem> MetroItem { get; set; } = new List<EditPageConditionMetroItem>();
    }

    public class EditPageConditionMetroItem
    {
        public int Id { get; set; }
        public int Index { get; set; }
        public bool IsChecked { get; set; }
        public bool IsEnabled { get; set; } = true;
        [JsonIgnore] public bool IsEnable { get => IsEnabled; set => IsEnabled = value; }
        public string DeviceName { get; set; }
        public string DeviceCode { get; set; }
        public string PointName { get; set; }
        public int PointType { get; set; }
        public int MeasureType { get; set; }
        public int DataLength { get; set; }
        public int MeasuringType { get; set; }
        public string DeviceValueStr { get; set; }

        /// <summary>Two items are the same point when their ids are.</summary>
        public override bool Equals(object obj) => obj is EditPageConditionMetroItem other && other.Id == Id;
        public override int GetHashCode() => Id;
    }

    /// <summary>The linkage edit command: ControlType 18 updates program Sid.</summary>
    public class DataParamEdit
    {
        public int ControlType { get; set; }
        public int Sid { get; set; }
        public string Name { get; set; }
        public ObservableCollection<SeriaLinkageCmdView> LinkagePoints { get; set; }
    }

    public class ByteValue { }

    public class ProgramInfo { }
}
