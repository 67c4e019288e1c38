/*
 * Records where the player was before Facebook sign-in; Create packs a scene name, activity and
 * data into a JSON string.
 */
using Newtonsoft.Json;

public class FacebookContext
{
	public string PreSignInSceneName { get; set; }
	public string PreSignInActivity { get; set; }
	public object PreSignInData { get; set; }
	
	public static string Create(string preSignInSceneName, string preSignInActivity, object preSignInData)
	{
		FacebookContext obj = new FacebookContext
		{
			PreSignInActivity = preSignInActivity,
			PreSignInSceneName = preSignInSceneName,
			PreSignInData = preSignInData,
		};
		
		return GA_MiniJSON.JsonEncode(obj);
	}
}
