namespace AgriIotMaui.Models.Dtos
{
    /// <summary>An organisation the user may see, with its responsible person and its child organisations.</summary>
    public class GroupDto
    {
        public string orgName { get; set; }
        public string orgId { get; set; }
        public string showByClick { get; set; }
        public string showById { get; set; }
        public string userName { get; set; }
        public string userId { get; set; }
        public string icon { get; set; }
        public string type { get; set; }
        public List<GroupDto> children { get; set; } = new List<GroupDto>();
    }
}
