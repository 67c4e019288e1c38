/// <summary>
/// Plain data record for one listed app: icon resource name, display name, description and one
/// store ID per platform, where an empty ID means no listing on that platform.
/// </summary>
public class AppInfo {
	public AppInfo(string iconName, string name, string description, string wp8AppId, string win8AppId, string androidAppId, string iOSAppId) {
		IconName = iconName;
		Name = name;
		Description = description;
		WP8AppId = wp8AppId;
		Win8AppId = win8AppId;
		AndroidAppId = androidAppId;
		this.iOSAppId = iOSAppId;
	}

	public string IconName {get; set;}
	public string Name {get; set;}
	public string Description {get; set;}
	public string WP8AppId {get; set;}
	public string Win8AppId {get; set;}
	public string AndroidAppId {get; set;}
	public string iOSAppId {get; set;}

}
