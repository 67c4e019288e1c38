/// <summary>
/// The scene the online level lists go back to ("PackMenu"): one button a list, each opening
/// MostDownloadLevelsScene on its list.
/// </summary>
public class PackMenuScene : SceneBase
{
    void OnMostDownloadsButtonClicked()
    {
        MostDownloadLevelsScene.Open(MostDownloadLevelsScene.ListType.MostDownloads);
    }

    void OnDailyButtonClicked()
    {
        MostDownloadLevelsScene.Open(MostDownloadLevelsScene.ListType.Daily);
    }

    void OnWeeklyButtonClicked()
    {
        MostDownloadLevelsScene.Open(MostDownloadLevelsScene.ListType.Weekly);
    }

    void OnStaffPicksButtonClicked()
    {
        MostDownloadLevelsScene.Open(MostDownloadLevelsScene.ListType.StaffPicks);
    }

    void OnFriendsButtonClicked()
    {
        MostDownloadLevelsScene.Open(MostDownloadLevelsScene.ListType.Friends);
    }
}
