using AgriIotMaui.Bean;

namespace AgriIotMaui.Utils
{
    /// <summary>What the user has chosen: the project (the signed-in user's organisation unless set) and the device group.</summary>
    public static class SettingUtil
    {
        static Project selProject;

        public static Project SelProject
        {
            get => selProject ?? new Project { id = MauiProgram.userInfos?.orgId, name = MauiProgram.userInfos?.orgName };
            set => selProject = value;
        }

        public static BaseMenu SelectedGroup { get; set; }
    }
}
