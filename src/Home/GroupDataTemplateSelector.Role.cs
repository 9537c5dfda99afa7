using AgriIotMaui.Entity;

namespace AgriIotMaui.Pages.Home
{
    public partial class GroupDataTemplateSelector
    {
        /// <summary>The alarm contacts a list shows: groups, each with its people.</summary>
        public static List<RoleEntity> HashUserIdData { get; set; } = new List<RoleEntity>();

        /// <summary>One row a contact list shows: a group (with its people as Items) or a person.</summary>
        public class RoleRow
        {
            public string Label { get; set; }
            public string Title { get; set; }
            public Color Text_Color { get; set; } = Colors.Black;
            public Color Title_Color { get; set; } = Color.FromArgb("#32AC38");
            public List<RoleRow> Items { get; set; } = new List<RoleRow>();
        }

        /// <summary>HashUserIdData as rows: each group, then its people (name, phone, e-mail).</summary>
        public static List<RoleRow> ConvertRoleEntityItemsSourceData()
        {
            var rows = new List<RoleRow>();
            foreach (var role in HashUserIdData ?? new List<RoleEntity>())
            {
                var people = (role.Items ?? new List<RoleEntity>()).Select(p => new RoleRow { Label = $"{p.Name}  {p.Phone}  {p.Email}", Text_Color = Colors.Gray }).ToList();
                rows.Add(new RoleRow { Label = role.Name, Title = people.Count.ToString(), Items = people });
                rows.AddRange(people);
            }
            return rows;
        }
    }
}
