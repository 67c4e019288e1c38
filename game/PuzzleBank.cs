/*
 * Wraps a remote puzzle-content service for a Unity game in a singleton component. At startup it
 * reads an app id and secret from a PuzzleBankSettings object and stores them in static fields.
 * Each public request method starts a coroutine that builds its parameters, creates a new
 * AzureMobileServices client, and passes the client a lambda. That lambda turns the reply's HTTP
 * status code into a ServiceResponseStatus for the caller's callback, with status 0 as the success
 * case. Init must run before any request, because every request reads ApplicationId and
 * ApplicationSecret from the statics it sets. The class also keeps the player's role in
 * PlayerPrefs and builds a cycling live tile from locally stored settings.
 */
using System;
using ValviTix.Services;
using Bitrave.Azure;
using UnityEngine;
using System.Collections;
using System.Net;
using System.Collections.Generic;
using BradaVik;

/// <summary>
/// The PuzzleBank class file encapsulates the logic and data within the Scene.
/// </summary>
public class PuzzleBank: CFHSingleton<PuzzleBank>
	{
	/// <summary>
	/// Base address passed to every AzureMobileServices client created below, and the value
	/// GetBaseUrl returns. Because it is a public instance field, a value set on the component in
	/// the scene takes the place of this initializer.
	/// </summary>
	public string ServiceEndPoint = "https://puzzlecontent.example/"; // Set this to be the LIVE endpoint

	/// <summary>
	/// Written only by Init. It is handed to each new client and put in the X-ZUMO-APPLICATION
	/// header by GetDefaultHeadersForInsert, so it must be set before the first request.
	/// </summary>
	public static string ApplicationSecret = string.Empty;  /// Set this to be the LIVE App Secret (same as Android and iOS)
	public static string ApplicationId = string.Empty;   /// Set this to be the LIVE App Id (same as Android and iOS)

	public const string ThumbnailBlobStorageContainerName = "PuzzleBankThumbnail";

	/// <summary>
	/// Used both as the id of the tile created, updated and removed below and as the value Init
	/// stores under LiveTileIdSettingKey.
	/// </summary>
	public const string CommonLiveTileId = "commonlivetile";
	
	/// <summary>
	/// Set at the end of OnStartOverride even when no settings were found and Init was skipped. So
	/// it marks that startup ran, not that credentials are present.
	/// </summary>
	public bool IsReady { get; private set; }

	/// <summary>
	/// Init writes LiveTileIdSettingKey and LastGameLaunchDateSettingKey. The live tile methods
	/// read UnseenOnlineLevelCountSettingKey and LiveTileImagesSettingKey.
	/// </summary>
	public const string LiveTileIdSettingKey = "puzzlebanktileid";
	public const string UnseenOnlineLevelCountSettingKey = "UnseenNewOnlineLevelsCount";
	public const string LiveTileImagesSettingKey = "LiveTileImagesList";
	public const string LastGameLaunchDateSettingKey = "LastGameLaunchDate";
	public const string LastShowToastDateSettingKey = "LastShowToastDate";

	/// <summary>
	/// Puzzle Bank web service proxy instance
	/// </summary>
	private WebServiceProxy _webProxy;

	/// <summary>
	/// Acts only as a cache. The getter reloads it from PlayerPrefs on every read, so a value
	/// assigned straight to this field is overwritten on the next get.
	/// </summary>
	static PuzzleBankUserRoles _currentUserRole = PuzzleBankUserRoles.Guest;
	/// <summary>
	/// Persisted in PlayerPrefs under the key "PuzzleBankUserRole", so the role survives restarts
	/// and is shared by every instance.
	/// </summary>
	public static PuzzleBankUserRoles CurrentUserRole 
		{
		get
			{
			// A missing key reads as 0, which is cast to the enum as it stands.
			_currentUserRole = (PuzzleBankUserRoles)PlayerPrefs.GetInt("PuzzleBankUserRole", 0); 
			return _currentUserRole;
			}
		set
			{
			// Compares through the getter, that is, against the stored value. Setting the same
			// role twice leaves PlayerPrefs untouched, and a change is saved to disk at once.
			if (CurrentUserRole != value)
				{
				PlayerPrefs.SetInt("PuzzleBankUserRole", (int)value); 
				PlayerPrefs.Save();
				}
			}
		}

	/// <summary>
	/// Looks for settings in this order: an existing PuzzleBankSettings in the scene, then a prefab
	/// of that name in a Resources folder. If both are absent, only errors are logged and the
	/// statics keep their previous values.
	/// </summary>
	protected override void OnStartOverride()
		{
		base.OnStartOverride();

		 var settings = FindObjectOfType<PuzzleBankSettings>();
		 if (settings == null)
			{
			var settingsSample = Resources.Load("PuzzleBankSettings");
			if(settingsSample == null)
				{
				Debug.LogError("PuzzleBank: Couldn't find PuzzleBankSettings in Resources folder.");
				}
			else
				{
				// The loaded asset is instantiated so GetComponent runs on a live scene object.
				// The cast yields null if the resource is not a GameObject.
				var obj = (GameObject.Instantiate(settingsSample) as GameObject);
				settings = obj.GetComponent<PuzzleBankSettings>();
				}
			}

		 if(settings != null)
			{
			// Copies the credentials into the statics that every request coroutine reads.
			Init(settings.ApplicationId, settings.ApplicationSecret);
			}
		else
			{
			Debug.LogError("PuzzleBank: Cannot find PuzzleBank settings info.");
			}

			IsReady = true;
		}

	protected override void OnUpdateOverride()
		{
		base.OnUpdateOverride();

		// Hands a value typed into the public test field over to the static NFC field exactly
		// once. The test field is then cleared, so the same text is not delivered again on later
		// frames.
		if (!string.IsNullOrEmpty(testNFCReceivedLevelData))
			{
			NFCReceivedLevelData = testNFCReceivedLevelData;
			testNFCReceivedLevelData = string.Empty;
			}
		}

	/// <summary>
	/// Static, so any script can read the last level data received, whichever PuzzleBank instance
	/// set it.
	/// </summary>
	public static string NFCReceivedLevelData;

	public static string NFCReceivedHint;
	
	/// <summary>
	/// Public and serialized, so it can be filled in from the Unity inspector. OnUpdateOverride
	/// moves it into NFCReceivedLevelData on the next frame.
	/// </summary>
	public string testNFCReceivedLevelData;

	/// <summary>
	/// Static, so it can be called before any PuzzleBank object exists. It sets the credentials and
	/// records the app id, the common tile id and the current UTC time in the settings store.
	/// </summary>
	public static void Init(string applicationId, string applicationSecret)
			{
			ApplicationId = applicationId;
			ApplicationSecret = applicationSecret;

			Dictionary<string, object> settings = new Dictionary<string, object>();
			settings["puzzlebankappid"] = applicationId;
			settings[LiveTileIdSettingKey] = CommonLiveTileId;
			settings[LastGameLaunchDateSettingKey] = DateTime.UtcNow;
			// The launch date is rewritten with the time of each Init call, not the first launch.
			Utility.WriteSettings(settings);
			}

	/// <summary>
	/// Returns the scene's PuzzleBank, or instantiates the "PuzzleBank" prefab from Resources when
	/// none exists. It then warns through a message box if Init has not filled in the credentials.
	/// </summary>
	public static PuzzleBank FindInstance()
		{
		PuzzleBank puzzleBank = (GameObject.FindObjectOfType(typeof(PuzzleBank)) as PuzzleBank);
		if (puzzleBank == null)
			{
			var obj = (GameObject.Instantiate(Resources.Load("PuzzleBank")) as GameObject);
			puzzleBank = obj.GetComponent<PuzzleBank>();
			}

		// Only the first missing value is reported. The instance is returned in every case, so
		// callers still get an object when credentials are absent.
		if (String.IsNullOrEmpty(PuzzleBank.ApplicationId))
			{
			MessageBoxManager.ShowMessageBox("Error", "PuzzleBank.ApplicationId is undefined.", "Call PuzzleBank.Init to set it first.", string.Empty, CFHMessageBoxButtons.Ok, null);
			}
		else if (String.IsNullOrEmpty(PuzzleBank.ApplicationSecret))
			{
			MessageBoxManager.ShowMessageBox("Error", "PuzzleBank.ApplicationSecret is undefined.", "Call PuzzleBank.Init to set it first.", string.Empty,  CFHMessageBoxButtons.Ok, null);
			}

		return puzzleBank;
		}

	private string GetBaseUrl()
		{
		return this.ServiceEndPoint;
		}

	/// <summary>
	/// Builds a new dictionary on each call, holding JSON Accept and Content-Type headers and the
	/// application secret. Callers can change it without affecting later calls.
	/// </summary>
	private Dictionary<string, string> GetDefaultHeadersForInsert()
		{
		Dictionary<string, string>	customHeaders = new Dictionary<string, string>();
		customHeaders.Add("Accept", "application/json");
		customHeaders.Add("Content-Type", "application/json");
		customHeaders.Add("X-ZUMO-APPLICATION", ApplicationSecret);

		return customHeaders;
		}

	public ServiceResponse<PuzzleApp> foo()
		{
		return null;
		}
		
	/// <summary>
	/// Starts the request and returns at once. The outcome arrives only through the callback.
	/// </summary>
	public void CreateApp(string adminToken, string appName, Action<ServiceResponse<PuzzleApp>> callback)
		{
		StartCoroutine(CreateAppCoRo(adminToken, appName, callback));
		}

	private IEnumerator CreateAppCoRo(string adminToken, string appName, Action<ServiceResponse<PuzzleApp>> callback)
		{
		// A new client is built for each request from the endpoint and secret as they are at this
		// moment. Changing them later affects only later requests.
		AzureMobileServices azure = new AzureMobileServices(this.ServiceEndPoint, ApplicationSecret);

		// Id is left null so the server can assign one.
		var puzzleApp = new PuzzleApp() { Id = null, Name = appName};

		azure.Insert<PuzzleApp>(puzzleApp, (azureResponse) =>
			{
			switch (azureResponse.HttpStatusCode)
				{
				case 0:
					// The server's reply carries the id it assigned.
					callback(new ServiceResponse<PuzzleApp>(ServiceResponseStatus.Success, azureResponse.ResponseData ?? puzzleApp));
					break;

				// On a 409 or any other non-zero status, the callback gets the local object built
				// above rather than server data.
				case (int)HttpStatusCode.Conflict:
					callback(new ServiceResponse<PuzzleApp>(ServiceResponseStatus.ErrorDuplicate, puzzleApp));
					break;

				default:
					callback(new ServiceResponse<PuzzleApp>(ServiceResponseStatus.ErrorUnknown, puzzleApp));
					break;
				}
			});

		// The coroutine ends after this single yield. Its end is not tied to the reply, which
		// reaches the caller only through the lambda given to the client.
		yield return null;
		}


	/// <summary>
	/// Inserts a puzzle record and, when thumbnail bytes are given, uploads them afterwards. The
	/// caller's callback receives a single response in either case.
	/// </summary>
	public void AddPuzzle(PuzzleData puzzleData, byte[] thumbnailData, Action<ServiceResponse<PuzzleData>> callback)
		{
		StartCoroutine(AddPuzzleCoRo(puzzleData, thumbnailData, callback));
		}

	private IEnumerator AddPuzzleCoRo(PuzzleData puzzleData, byte[] thumbnailData, Action<ServiceResponse<PuzzleData>> callback)
		{
		AzureMobileServices azure = new AzureMobileServices(this.ServiceEndPoint, ApplicationSecret);

		azure.Insert<PuzzleData>(puzzleData, (azureResponse) =>
			{
			switch (azureResponse.HttpStatusCode)
				{
				case 0:
						// A null or empty byte array skips the upload. With data present, the
						// success callback is deferred until the blob upload finishes, so the
						// caller sees one combined result.
						if(thumbnailData != null && thumbnailData.Length > 0)
							{
							// Uses the record returned by the server, not the one sent, because
							// the blob location fields (SAS query string, container, resource
							// name, image URI) come from that reply.
							UploadPuzzleThumbnail(azureResponse.ResponseData, thumbnailData, callback);
							}
						else
							{
							callback(new ServiceResponse<PuzzleData>(ServiceResponseStatus.Success, azureResponse.ResponseData));
							}
					break;

				case (int)HttpStatusCode.Conflict:
					// On failure the callback gets the caller's original puzzleData, since there
					// may be no server record.
					callback(new ServiceResponse<PuzzleData>(ServiceResponseStatus.ErrorDuplicate, puzzleData));
					break;

				default:
					callback(new ServiceResponse<PuzzleData>(ServiceResponseStatus.ErrorUnknown, puzzleData));
					break;
				}
			});

		yield return null;
		}

	/// <summary>
	/// Uploads the bytes to the blob location described by the puzzle record. The boolean result
	/// from AddBlob becomes Success or ErrorUnknown, and the record itself is passed back either
	/// way.
	/// </summary>
	void UploadPuzzleThumbnail(PuzzleData puzzleData, byte[] thumbnailData, Action<ServiceResponse<PuzzleData>> callback)
		{
		var azure = new AzureMobileServices(this.ServiceEndPoint, ApplicationSecret);
		// A failed upload is reported, so the caller knows the puzzle has no thumbnail.
		azure.AddBlob(puzzleData.sasquerystring, puzzleData.containername, puzzleData.resourcename, puzzleData.imageuri, thumbnailData, 
			(result) =>
			{
			callback(new ServiceResponse<PuzzleData>(result ? ServiceResponseStatus.Success : ServiceResponseStatus.ErrorUnknown, puzzleData));
			});
		}

	/// <summary>
	/// A player with no Id is inserted as new. One with an Id goes to the custom API that changes
	/// only the gamertag, password and optional secret code. newPlayer must not be null, since its
	/// Id is read here.
	/// </summary>
	public void AddPlayer(CFHPlayer newPlayer, Action<ServiceResponse<CFHPlayer>> callback)
		{
		if (newPlayer.Id == null)
			{
			StartCoroutine(AddPlayerCoRo(newPlayer, callback));
			}
		else
			{
			StartCoroutine(UpdatePlayerCoRo(newPlayer, callback));
			}
		}

	private IEnumerator AddPlayerCoRo(CFHPlayer newPlayer, Action<ServiceResponse<CFHPlayer>> callback)
		{
		AzureMobileServices azure = new AzureMobileServices(this.ServiceEndPoint, ApplicationSecret);

		// On success the callback gets the server's copy of the player, which may carry fields the
		// server filled in. On any error it gets the object that was sent.
		azure.Insert<CFHPlayer>(newPlayer, (azureResponse) =>
			{
			switch (azureResponse.HttpStatusCode)
				{
				case 0:
					callback(new ServiceResponse<CFHPlayer>(ServiceResponseStatus.Success, azureResponse.ResponseData));
					break;

				case (int)HttpStatusCode.Conflict:
					callback(new ServiceResponse<CFHPlayer>(ServiceResponseStatus.ErrorDuplicate, newPlayer));
					break;

				case (int)HttpStatusCode.Unauthorized:
					callback(new ServiceResponse<CFHPlayer>(ServiceResponseStatus.ErrorUnauthorize, newPlayer));
					break;

				case (int)HttpStatusCode.BadRequest:
					callback(new ServiceResponse<CFHPlayer>(ServiceResponseStatus.ErrorBadRequest, newPlayer));
					break;

				default:
					callback(new ServiceResponse<CFHPlayer>(ServiceResponseStatus.ErrorUnknown, newPlayer));
					break;
				}
			});

		yield return null;
		}


	/// <summary>
	/// This API to update just the gamertag and password 
	/// </summary>
	/// <returns></returns>
	private IEnumerator UpdatePlayerCoRo(CFHPlayer newPlayer, Action<ServiceResponse<CFHPlayer>> callback)
		{
		AzureMobileServices azure = new AzureMobileServices(this.ServiceEndPoint, ApplicationSecret);

		// id, gamertag and password are always sent, and secretcode only when it is not null.
		// Dictionary.Add would throw on a duplicate key, but each key is added once.
		Dictionary<string, string> apiParams = new Dictionary<string, string>();
		apiParams.Add("id", newPlayer.Id);
		apiParams.Add("gamertag", newPlayer.gamertag);
		apiParams.Add("password", newPlayer.Password);
		if (newPlayer.secretcode != null)
			{
			apiParams.Add("secretcode", newPlayer.secretcode);
			}

		azure.CustomAPI<CFHPlayer>("updategamertagandpassword", apiParams, (azureResponse) =>
		{
			switch (azureResponse.HttpStatusCode)
				{
				case 0:
					// Success returns the local newPlayer, not server data, so fields changed on
					// the server are not reflected here.
					callback(new ServiceResponse<CFHPlayer>(ServiceResponseStatus.Success, newPlayer));
					break;

				case (int)HttpStatusCode.Conflict:
					callback(new ServiceResponse<CFHPlayer>(ServiceResponseStatus.ErrorDuplicate, newPlayer));
					break;

				case (int)HttpStatusCode.Unauthorized:
					callback(new ServiceResponse<CFHPlayer>(ServiceResponseStatus.ErrorUnauthorize, newPlayer));
					break;

				case (int)HttpStatusCode.BadRequest:
					// Here a 400 maps to ErrorBadData, while AddPlayerCoRo and the other requests
					// map it to ErrorBadRequest. Callers that check the status must handle both
					// values.
					callback(new ServiceResponse<CFHPlayer>(ServiceResponseStatus.ErrorBadData, newPlayer));
					break;

				default:
					callback(new ServiceResponse<CFHPlayer>(ServiceResponseStatus.ErrorUnknown, newPlayer));
					break;
				}
			});

		yield return null;
		}

	
	/// <summary>
	/// Returns true as soon as the coroutine starts. The value says nothing about whether the
	/// request succeeds.
	/// </summary>
	public bool UpdatePlayerLastActive(CFHPlayer player, Action<ServiceResponse<PlayerDevice>> callback)
		{
		StartCoroutine(UpdatePlayerLastActiveCoRo(player, callback));
		return true;
		}

	private IEnumerator UpdatePlayerLastActiveCoRo(CFHPlayer player, Action<ServiceResponse<PlayerDevice>> callback)
		{
		// Identifies this device by Unity's device identifier, so the record links the player to
		// the hardware in use.
		string devId = SystemInfo.deviceUniqueIdentifier;
		var playerDevice = new PlayerDevice()
			{
			playerid = player.Id,
			deviceid = devId,
			deviceType = SystemInfo.deviceType.ToString(),
			deviceModel = SystemInfo.deviceModel,
			gamertag = player.gamertag,
			lastcheckindate = DateTime.UtcNow
			};
		AzureMobileServices azure = new AzureMobileServices(ServiceEndPoint, ApplicationSecret);

		// InsertOrUpdate lets one call both create and refresh the device record. The callback
		// gets the locally built playerDevice, with its UTC check-in time, for every status.
		azure.InsertOrUpdate<PlayerDevice>(playerDevice, 
			(azureResponse) =>
				{
				switch (azureResponse.HttpStatusCode)
					{
					case 0:
						callback(new ServiceResponse<PlayerDevice>(ServiceResponseStatus.Success, playerDevice));
						break;

					case (int)HttpStatusCode.Conflict:
						callback(new ServiceResponse<PlayerDevice>(ServiceResponseStatus.ErrorDuplicate, playerDevice));
						break;

					case (int)HttpStatusCode.Unauthorized:
						callback(new ServiceResponse<PlayerDevice>(ServiceResponseStatus.ErrorUnauthorize, playerDevice));
						break;

					case (int)HttpStatusCode.BadRequest:
						callback(new ServiceResponse<PlayerDevice>(ServiceResponseStatus.ErrorBadRequest, playerDevice));
						break;

					default:
						callback(new ServiceResponse<PlayerDevice>(ServiceResponseStatus.ErrorUnknown, playerDevice));
						break;
					}
				});

		yield return null;
		}

	public bool RemoveDevices(Action<ServiceResponse<SimpleBoolResult>> callback)
		{
		StartCoroutine(RemoveDevicesCoro(callback));
		return true;
		}

	private IEnumerator RemoveDevicesCoro(Action<ServiceResponse<SimpleBoolResult>> callback)
		{
		AzureMobileServices azure = new AzureMobileServices(this.ServiceEndPoint, ApplicationSecret);

		// Only this device's identifier is sent, so the call concerns the device the game is
		// running on.
		string devId = SystemInfo.deviceUniqueIdentifier;
		Dictionary<string, string> apiParams = new Dictionary<string, string>();
		apiParams.Add("deviceid", devId);

		azure.CustomAPI<SimpleBoolResult>("RemoveDevices", apiParams, (azureResponse) =>
		{
			// The response data is passed through for every status. On failure it holds whatever
			// the client returned, which may be empty.
			SimpleBoolResult result = azureResponse.ResponseData;
			switch (azureResponse.HttpStatusCode)
				{
				case 0:
					callback(new ServiceResponse<SimpleBoolResult>(ServiceResponseStatus.Success, result));
					break;

				case (int)HttpStatusCode.Conflict:
					callback(new ServiceResponse<SimpleBoolResult>(ServiceResponseStatus.ErrorDuplicate, result));
					break;

				case (int)HttpStatusCode.Unauthorized:
					callback(new ServiceResponse<SimpleBoolResult>(ServiceResponseStatus.ErrorUnauthorize, result));
					break;

				case (int)HttpStatusCode.BadRequest:
					callback(new ServiceResponse<SimpleBoolResult>(ServiceResponseStatus.ErrorBadRequest, result));
					break;

				default:
					callback(new ServiceResponse<SimpleBoolResult>(ServiceResponseStatus.ErrorUnknown, result));
					break;
				}
			});

		yield return null;
		}

	public void IncrementDownloadCount(PuzzleData puzzleData, string playerId, Action<ServiceResponse<IncrementDownloadCountResult>> callback)
		{
		StartCoroutine(IncrementDownloadCountCoRo(puzzleData, playerId, callback));
		}

	private IEnumerator IncrementDownloadCountCoRo(PuzzleData puzzleData, string playerId, Action<ServiceResponse<IncrementDownloadCountResult>> callback)
		{
		AzureMobileServices azure = new AzureMobileServices(this.ServiceEndPoint, ApplicationSecret);

		Dictionary<string, string> apiParams = new Dictionary<string, string>();
		// The puzzle's Id is read here, inside the coroutine, so a null puzzleData fails when the
		// coroutine runs, not at the call.
		apiParams.Add("puzzleid", puzzleData.Id);  
		apiParams.Add("playerid", playerId);   

		azure.CustomAPI<IncrementDownloadCountResult>("incrementdownloadcount", apiParams, (azureResponse) =>
		{
			IncrementDownloadCountResult result = azureResponse.ResponseData;
			switch (azureResponse.HttpStatusCode)
				{
				case 0:
					callback(new ServiceResponse<IncrementDownloadCountResult>(ServiceResponseStatus.Success, result));
					break;

				case (int)HttpStatusCode.Conflict:
					callback(new ServiceResponse<IncrementDownloadCountResult>(ServiceResponseStatus.ErrorDuplicate, result));
					break;

				case (int)HttpStatusCode.Unauthorized:
					callback(new ServiceResponse<IncrementDownloadCountResult>(ServiceResponseStatus.ErrorUnauthorize, result));
					break;

				case (int)HttpStatusCode.BadRequest:
					callback(new ServiceResponse<IncrementDownloadCountResult>(ServiceResponseStatus.ErrorBadRequest, result));
					break;

				default:
					callback(new ServiceResponse<IncrementDownloadCountResult>(ServiceResponseStatus.ErrorUnknown, result));
					break;
				}
			});

		yield return null;
		}

	/// <summary>
	/// Generic passthrough: any named custom API with string parameters, whose raw string reply is
	/// returned with the same status mapping as the typed calls.
	/// </summary>
	public void CustomAPI(string apiName, Dictionary<string, string> apiParams, Action<ServiceResponse<string>> callback)
		{
		StartCoroutine(CustomAPICoRo(apiName, apiParams, callback));
		}

	private IEnumerator CustomAPICoRo(string apiName, Dictionary<string, string> apiParams, Action<ServiceResponse<string>> callback)
		{
		AzureMobileServices azure = new AzureMobileServices(this.ServiceEndPoint, ApplicationSecret);

		azure.CustomAPI<string>(apiName, apiParams, (azureResponse) =>
			{
			string result = azureResponse.ResponseData;
			switch (azureResponse.HttpStatusCode)
					{
					case 0:
						callback(new ServiceResponse<string>(ServiceResponseStatus.Success, result));
						break;

					case (int)HttpStatusCode.Conflict:
						callback(new ServiceResponse<string>(ServiceResponseStatus.ErrorDuplicate, result));
						break;

					case (int)HttpStatusCode.Unauthorized:
						callback(new ServiceResponse<string>(ServiceResponseStatus.ErrorUnauthorize, result));
						break;

					case (int)HttpStatusCode.BadRequest:
						callback(new ServiceResponse<string>(ServiceResponseStatus.ErrorBadRequest, result));
						break;

					default:
						callback(new ServiceResponse<string>(ServiceResponseStatus.ErrorUnknown, result));
						break;
					}
				});

		yield return null;
		}

	public void LikePuzzle(PuzzleData puzzleData, string playerId, Action<ServiceResponse<PuzzleLikeResult>> callback)
		{
		StartCoroutine(LikePuzzleCoRo(puzzleData, playerId, callback));
		}

	private IEnumerator LikePuzzleCoRo(PuzzleData puzzleData, string playerId, Action<ServiceResponse<PuzzleLikeResult>> callback)
		{
		AzureMobileServices azure = new AzureMobileServices(this.ServiceEndPoint, ApplicationSecret);

		Dictionary<string, string> apiParams = new Dictionary<string, string>();
		// Sends the same puzzle and player pair as IncrementDownloadCount, but to the "likepuzzle"
		// API with its own result type.
		apiParams.Add("puzzleid", puzzleData.Id);  
		apiParams.Add("playerid", playerId);   

		azure.CustomAPI<PuzzleLikeResult>("likepuzzle", apiParams, (azureResponse) =>
		{
			PuzzleLikeResult result = azureResponse.ResponseData;
			switch (azureResponse.HttpStatusCode)
				{
				case 0:
					callback(new ServiceResponse<PuzzleLikeResult>(ServiceResponseStatus.Success, result));
					break;

				case (int)HttpStatusCode.Conflict:
					callback(new ServiceResponse<PuzzleLikeResult>(ServiceResponseStatus.ErrorDuplicate, result));
					break;

				case (int)HttpStatusCode.Unauthorized:
					callback(new ServiceResponse<PuzzleLikeResult>(ServiceResponseStatus.ErrorUnauthorize, result));
					break;

				case (int)HttpStatusCode.BadRequest:
					callback(new ServiceResponse<PuzzleLikeResult>(ServiceResponseStatus.ErrorBadRequest, result));
					break;

				default:
					callback(new ServiceResponse<PuzzleLikeResult>(ServiceResponseStatus.ErrorUnknown, result));
					break;
				}
			});

		yield return null;
		}

	public void RedeemPromoCode(string promoCode, string playerId, Action<ServiceResponse<PromoData>> callback)
		{
		StartCoroutine(RedeemPromoCodeCoro(promoCode, playerId, callback));
		}

	private IEnumerator RedeemPromoCodeCoro(string promoCode, string playerId, Action<ServiceResponse<PromoData>> callback)
		{
		AzureMobileServices azure = new AzureMobileServices(this.ServiceEndPoint, ApplicationSecret);

		Dictionary<string, string> apiParams = new Dictionary<string, string>();
		apiParams.Add("promocode", promoCode);  
		apiParams.Add("playerid", playerId);   

		azure.CustomAPI<PromoData>("redeemcode", apiParams, (azureResponse) =>
		{
			PromoData result = azureResponse.ResponseData;
			// This mapping has no Conflict case, so a 409 reply reaches the caller as
			// ErrorUnknown.
			switch (azureResponse.HttpStatusCode)
				{
				case 0:
					callback(new ServiceResponse<PromoData>(ServiceResponseStatus.Success, result));
					break;

				case (int)HttpStatusCode.Unauthorized:
					callback(new ServiceResponse<PromoData>(ServiceResponseStatus.ErrorUnauthorize, result));
					break;

				case (int)HttpStatusCode.BadRequest:
					callback(new ServiceResponse<PromoData>(ServiceResponseStatus.ErrorBadRequest, result));
					break;

				default:
					callback(new ServiceResponse<PromoData>(ServiceResponseStatus.ErrorUnknown, result));
					break;
				}
			});

		yield return null;
		}

	/// <summary>
	/// Update user role
	/// </summary>
	/// <param name="role"></param>
	/// <returns></returns>
	public bool UpdateUserRole(string role)
		{
		// The role text is lower-cased before matching, so "MVP" and "mvp" both give MVP. role
		// must not be null, because ToLower is called on it.
		switch (role.ToLower())
			{
			// The default label shares the guest branch, so an unknown name such as "admin" sets
			// Guest rather than leaving the role unchanged.
			default:
			case "guest":
				PuzzleBank.CurrentUserRole = PuzzleBankUserRoles.Guest;
				break;

			case "registereduser":
				PuzzleBank.CurrentUserRole = PuzzleBankUserRoles.RegisteredUser;
				break;

			case "moderator":
				PuzzleBank.CurrentUserRole = PuzzleBankUserRoles.Moderator;
				break;

			case "mvp":
				PuzzleBank.CurrentUserRole = PuzzleBankUserRoles.MVP;
				break;

			case "poweruser":
				PuzzleBank.CurrentUserRole = PuzzleBankUserRoles.PowerUser;
				break;

			case "vip":
				PuzzleBank.CurrentUserRole = PuzzleBankUserRoles.VIP;
				break;

			case "administrator":
				PuzzleBank.CurrentUserRole = PuzzleBankUserRoles.Administrator;
				break;
			}

		// Returns true for every input, including unknown names that fall back to Guest.
		return true;
		}
	

	public bool DownloadMostPopularPuzzles(int count, Action<ServiceResponse<List<PuzzleData>>> callback)
		{
		StartCoroutine(DownloadMostPopularPuzzlesCoRo(count, callback));
		return true;
		}

	private IEnumerator DownloadMostPopularPuzzlesCoRo(int count, Action<ServiceResponse<List<PuzzleData>>> callback)
		{
		AzureMobileServices azure = new AzureMobileServices(this.ServiceEndPoint, ApplicationSecret);

		Dictionary<string, string> apiParams = new Dictionary<string, string>();
		// Always asks for the first page. Paging past it needs DownloadPuzzles with an explicit
		// start.
		apiParams.Add("start", 0.ToString()); // user start offset for paging
		apiParams.Add("count", count.ToString()); //user count for paging
		apiParams.Add("appid", ApplicationId);

		azure.CustomAPI<List<PuzzleData>>("mostdownloadpuzzlesv2", apiParams, (azureResponse) =>
			{
			List<PuzzleData> result = azureResponse.ResponseData;
			switch (azureResponse.HttpStatusCode)
				{
				case 0:
					callback(new ServiceResponse<List<PuzzleData>>(ServiceResponseStatus.Success, result));
					break;

				case (int)HttpStatusCode.Conflict:
					callback(new ServiceResponse<List<PuzzleData>>(ServiceResponseStatus.ErrorDuplicate, result));
					break;

				case (int)HttpStatusCode.Unauthorized:
					callback(new ServiceResponse<List<PuzzleData>>(ServiceResponseStatus.ErrorUnauthorize, result));
					break;

				case (int)HttpStatusCode.BadRequest:
					callback(new ServiceResponse<List<PuzzleData>>(ServiceResponseStatus.ErrorBadRequest, result));
					break;

				default:
					callback(new ServiceResponse<List<PuzzleData>>(ServiceResponseStatus.ErrorUnknown, result));
					break;
				}
			});

		yield return null;
		}

	/// <summary>
	/// The caller picks the server API by name. start and count are passed as decimal strings
	/// together with the app id, so one method serves several paged lists.
	/// </summary>
	public bool DownloadPuzzles(string apiName, int start, int count, Action<ServiceResponse<List<PuzzleData>>> callback)
		{
		StartCoroutine(DownloadPuzzlesCoRo(apiName, start, count, callback));
		return true;
		}

	private IEnumerator DownloadPuzzlesCoRo(string apiName, int start, int count, Action<ServiceResponse<List<PuzzleData>>> callback)
		{
		AzureMobileServices azure = new AzureMobileServices(this.ServiceEndPoint, ApplicationSecret);

		Dictionary<string, string> apiParams = new Dictionary<string, string>();
		apiParams.Add("start", start.ToString()); // user start offset for paging
		apiParams.Add("count", count.ToString()); //user count for paging
		apiParams.Add("appid", ApplicationId);

		azure.CustomAPI<List<PuzzleData>>(apiName, apiParams, (azureResponse) =>
		{
			List<PuzzleData> result = azureResponse.ResponseData;
			switch (azureResponse.HttpStatusCode)
				{
				case 0:
					callback(new ServiceResponse<List<PuzzleData>>(ServiceResponseStatus.Success, result));
					break;

				case (int)HttpStatusCode.Conflict:
					callback(new ServiceResponse<List<PuzzleData>>(ServiceResponseStatus.ErrorDuplicate, result));
					break;

				case (int)HttpStatusCode.Unauthorized:
					callback(new ServiceResponse<List<PuzzleData>>(ServiceResponseStatus.ErrorUnauthorize, result));
					break;

				case (int)HttpStatusCode.BadRequest:
					callback(new ServiceResponse<List<PuzzleData>>(ServiceResponseStatus.ErrorBadRequest, result));
					break;

				default:
					callback(new ServiceResponse<List<PuzzleData>>(ServiceResponseStatus.ErrorUnknown, result));
					break;
				}
			});

		yield return null;
		}

	public bool GetDeviceRegisteredUsers(Action<ServiceResponse<List<PlayerDevice>>> callback)
		{
		StartCoroutine(GetDeviceRegisteredUsersCoRo(callback));
		return true;
		}

	private IEnumerator GetDeviceRegisteredUsersCoRo(Action<ServiceResponse<List<PlayerDevice>>> callback)
		{
		// Asks for the players registered on this device, using the same identifier that
		// UpdatePlayerLastActive and RemoveDevices send.
		string deviceId = SystemInfo.deviceUniqueIdentifier;
		AzureMobileServices azure = new AzureMobileServices(this.ServiceEndPoint, ApplicationSecret);

		azure.GetDeviceRegisteredUsers<PlayerDevice>(deviceId, (azureResponse) =>
			{
			var result = azureResponse.ResponseData;
			switch (azureResponse.HttpStatusCode)
				{
				case 0:
					callback(new ServiceResponse<List<PlayerDevice>>(ServiceResponseStatus.Success, result));
					break;

				case (int)HttpStatusCode.Conflict:
					callback(new ServiceResponse<List<PlayerDevice>>(ServiceResponseStatus.ErrorDuplicate, result));
					break;

				case (int)HttpStatusCode.Unauthorized:
					callback(new ServiceResponse<List<PlayerDevice>>(ServiceResponseStatus.ErrorUnauthorize, result));
					break;

				case (int)HttpStatusCode.BadRequest:
					callback(new ServiceResponse<List<PlayerDevice>>(ServiceResponseStatus.ErrorBadRequest, result));
					break;

				default:
					callback(new ServiceResponse<List<PlayerDevice>>(ServiceResponseStatus.ErrorUnknown, result));
					break;
				}
			});

		yield return null;
		}

	/// <summary>
	/// Submit a score to the leaderboard
	/// </summary>
	public bool SubmitScore(string playerId, int gameSession = 0, string boardName = "", int score1 = 0, int score2 = 0, int score3 = 0, 
								float latitude = 0, float longitude = 0, int countryCode = 0, Action<ServiceResponse<SimpleBoolResult>> callback = null)
		{
		// The callback may be left out; the score is sent all the same.
		StartCoroutine(SubmitScoreCoro(playerId, gameSession, boardName, score1, score2, score3, latitude, longitude, countryCode, callback));
		// Returns true once the coroutine has started, whether or not the score reaches the
		// server.
		return true;
		}

	private IEnumerator SubmitScoreCoro(string playerId, int gameSession = 0, string boardName = "", int score1 = 0, int score2 = 0, int score3 = 0, 
											float latitude = 0, float longitude = 0, int countryCode = 0, Action<ServiceResponse<SimpleBoolResult>> callback = null)
		{
		AzureMobileServices azure = new AzureMobileServices(this.ServiceEndPoint, ApplicationSecret);

		Dictionary<string, string> apiParams = new Dictionary<string, string>();
		apiParams.Add("appid", ApplicationId);
		apiParams.Add("playerid", playerId);
		apiParams.Add("gamesession", gameSession.ToString());
		apiParams.Add("boardname", boardName);
		apiParams.Add("score", score1.ToString());
		apiParams.Add("score2", score2.ToString());
		apiParams.Add("score3", score3.ToString());
		// Sent with the invariant culture, so the decimal separator is always a point.
		apiParams.Add("latitude", latitude.ToString(System.Globalization.CultureInfo.InvariantCulture));
		apiParams.Add("longitude", longitude.ToString(System.Globalization.CultureInfo.InvariantCulture));
		apiParams.Add("countrycode", countryCode.ToString());

		azure.CustomAPI<SimpleBoolResult>("postgamescore", apiParams, (azureResponse) =>
			 {
			// The null check is inside the reply handler, so the request is sent even when no
			// callback is given. Only the reply is dropped.
			if (callback == null) return;
			SimpleBoolResult result = azureResponse.ResponseData;
			// Only two outcomes are told apart here: status 0 is Success and every other code is
			// ErrorUnknown.
			switch (azureResponse.HttpStatusCode)
				{
				case 0:
					callback(new ServiceResponse<SimpleBoolResult>(ServiceResponseStatus.Success, result));
					break;

				default:
					callback(new ServiceResponse<SimpleBoolResult>(ServiceResponseStatus.ErrorUnknown, result));
					break;
				}
			});

		yield return null;
		}

	/// <summary>
	/// Get leaderboard records for the specific game session
	/// </summary>
	public bool GetLeaderboard(int gameSession = 0, string boardName = "", int start = 0, int count = 100, 
								string playerId = null, Action<ServiceResponse<List<Leaderboard>>> callback = null)
		{
		// Defaults ask for up to 100 rows from offset 0 of session 0's board with an empty name.
		StartCoroutine(GetLeaderboardCoro(gameSession, boardName, start, count, playerId, callback));
		return true;
		}

	private IEnumerator GetLeaderboardCoro(int gameSession = 0, string boardName = "", int start = 0, int count = 100, 
												string playerId = null, Action<ServiceResponse<List<Leaderboard>>> callback = null)
		{
		AzureMobileServices azure = new AzureMobileServices(this.ServiceEndPoint, ApplicationSecret);

		Dictionary<string, string> apiParams = new Dictionary<string, string>();
		apiParams.Add("appid", ApplicationId);
		// playerid is included only when it has text, so a null or empty id leaves the parameter
		// out entirely.
		if(!string.IsNullOrEmpty(playerId))
			{
			apiParams.Add("playerid", playerId);
			}
		apiParams.Add("gamesession", gameSession.ToString());
		apiParams.Add("boardname", boardName);
		apiParams.Add("start", start.ToString());
		apiParams.Add("count", count.ToString());

		azure.CustomAPI<List<Leaderboard>>("getleaderboard", apiParams, (azureResponse) =>
			{
			List<Leaderboard> result = azureResponse.ResponseData;
			// As with score submission, status 0 is Success and every other code is ErrorUnknown.
			switch (azureResponse.HttpStatusCode)
				{
				case 0:
					callback(new ServiceResponse<List<Leaderboard>>(ServiceResponseStatus.Success, result));
					break;

				default:
					callback(new ServiceResponse<List<Leaderboard>>(ServiceResponseStatus.ErrorUnknown, result));
					break;
				}
			});

		yield return null;
		}

	/// <summary>
	/// Builds cycle tile data from the stored unseen-level count and image list and creates the
	/// common tile with it. The tile opens the PackMenu scene, with LaunchedFromTile as its scene
	/// parameter.
	/// </summary>
	public static void ShowCommonLiveTile(string lastPlayLevelScreenShotPath)
		{
		var settings = BradaVik.Utility.ReadSettings(new List<string>() { UnseenOnlineLevelCountSettingKey, LiveTileImagesSettingKey });

		int iCount = 0;

		if (settings.ContainsKey(UnseenOnlineLevelCountSettingKey))
			{
			var count = settings[UnseenOnlineLevelCountSettingKey];
			// The stored count may come back as int or long. Any other type leaves the count at 0.
			if (count is int)
				{
				iCount += (int)count;
				}
			else if (count is long)
				{
				// The cast from long is unchecked, so a value in range such as 5 stays 5, while
				// 4294967297 wraps to 1.
				iCount += (int)((long)count);
				}
			}

		List<System.Uri> images = new List<System.Uri>();

		if (!string.IsNullOrEmpty(lastPlayLevelScreenShotPath))
			{
			// Paths beginning with "Assets" are forced to relative URIs. Others may be relative or
			// absolute, as their form decides.
			if (lastPlayLevelScreenShotPath.StartsWith("Assets"))
				{
				images.Add(new System.Uri(lastPlayLevelScreenShotPath, UriKind.Relative));
				}
			else
				{
				images.Add(new System.Uri(lastPlayLevelScreenShotPath, UriKind.RelativeOrAbsolute));
				}
			}
		else
			{
			// With no screenshot, a default large tile image is used as the first cycle image.
			images.Add(new System.Uri(@"Assets/Tiles/FlipCycleTileLarge.png", UriKind.Relative));
			}

		if (settings.ContainsKey(LiveTileImagesSettingKey))
			{
			string list = settings[LiveTileImagesSettingKey] as string;
			if (!string.IsNullOrEmpty(list))
				{
				var paths = list.Split(',');
				for (int i = 0; i < paths.Length; i++)
					{
					// Empty entries and the entry equal to the screenshot path are skipped, so the
					// screenshot is not shown twice. For example, with the list
					// "a.png,,Assets/x.png" and the screenshot "a.png", the images are a.png and
					// Assets/x.png.
					if (!string.IsNullOrEmpty(paths[i]) && paths[i] != lastPlayLevelScreenShotPath)
						{
						if (paths[i].StartsWith("Assets"))
							{
							images.Add(new System.Uri(paths[i], UriKind.Relative));
							}
						else
							{
							images.Add(new System.Uri(paths[i], UriKind.RelativeOrAbsolute));
							}
						}
					}
				}
			}

		// The unseen-level count becomes the tile's badge count. The small image is fixed, and the
		// cycle images keep the order built above.
		var cycleTileData = new BradaVik.CycleTileData()
			{
			Count = iCount,
			SmallBackgroundImage = new System.Uri(@"Assets/Tiles/FlipCycleTileSmall.png", UriKind.Relative),
			CycleImages = images,
			};
		cycleTileData.Title = "Skate Quest";

		// The tile's id and the target scene travel as query parameters on the page URI the tile
		// opens.
		LiveTileManager.CreateLiveTile(CommonLiveTileId, cycleTileData, new System.Uri(@"/MainPage.xaml?tileid=" + CommonLiveTileId + "&RedirectToScene=PackMenu&SceneParams=LaunchedFromTile", UriKind.Relative));
		}

	public static void UpdateCommonLiveTile(Thumbnail thumbnail)
		{
		// Runs the coroutine on SharedInstance, since this static method has no instance of its
		// own.
		SharedInstance.StartCoroutine(UpdateCommonLiveTileCoro(thumbnail));
		}

	static IEnumerator UpdateCommonLiveTileCoro(Thumbnail thumbnail)
		{
		// This body only logs a message and yields once. The thumbnail is not used.
		UnityEngine.Debug.Log("UpdateCommonLiveTileCoro is no-opt since this is not running on WP8 device.");

		yield return null;
		}

	/// <summary>
	/// Same tile data as ShowCommonLiveTile, with two differences: no default image is added when
	/// the screenshot path is empty, and the existing tile is updated rather than created, with
	/// "none" as the scene parameter.
	/// </summary>
	public static void UpdateCommonLiveTile(string lastPlayLevelScreenShotPath)
		{
		var settings = BradaVik.Utility.ReadSettings(new List<string>() { UnseenOnlineLevelCountSettingKey, LiveTileImagesSettingKey });

		int iCount = 0;

		if (settings.ContainsKey(UnseenOnlineLevelCountSettingKey))
			{
			var count = settings[UnseenOnlineLevelCountSettingKey];
			if(count is int)
				{
				iCount += (int)count;
				}
			else if (count is long )
				{
				iCount += (int)((long)count);
				}
			}

		List<System.Uri> images = new List<System.Uri>();

		if (!string.IsNullOrEmpty(lastPlayLevelScreenShotPath))
			{
			if (lastPlayLevelScreenShotPath.StartsWith("Assets"))
				{
				images.Add(new System.Uri(lastPlayLevelScreenShotPath, UriKind.Relative));
				}
			else
				{
				images.Add(new System.Uri(lastPlayLevelScreenShotPath, UriKind.RelativeOrAbsolute));
				}
			}

		if (settings.ContainsKey(LiveTileImagesSettingKey))
			{
			string list = settings[LiveTileImagesSettingKey] as string;
			if (!string.IsNullOrEmpty(list))
				{
				var paths = list.Split(',');
				for (int i = 0; i < paths.Length; i++)
					{
					if (!string.IsNullOrEmpty(paths[i]) && paths[i] != lastPlayLevelScreenShotPath)
						{
						if (paths[i].StartsWith("Assets"))
							{
							images.Add(new System.Uri(paths[i], UriKind.Relative));
							}
						else
							{
							images.Add(new System.Uri(paths[i], UriKind.RelativeOrAbsolute));
							}
						}
					}
				}
			}

		var cycleTileData = new BradaVik.CycleTileData()
			{
			Count = iCount,
			SmallBackgroundImage = new System.Uri(@"Assets/Tiles/FlipCycleTileSmall.png", UriKind.Relative),
			CycleImages = images,
			};
		cycleTileData.Title = "Skate Quest";

		// Updates the common tile first. An exception here ends the method before the second
		// update below is attempted.
		LiveTileManager.UpdateLiveTile(CommonLiveTileId, cycleTileData, new System.Uri(@"/MainPage.xaml?tileid=" + CommonLiveTileId + "&RedirectToScene=PackMenu&SceneParams=none", UriKind.Relative));

		// Also updates the live tile of the game would just count PS ( for backward compat)
		try
			{
			// An empty id targets a separate tile from the common one. Any exception from this
			// call is caught and ignored, so its failure never reaches the caller.
			LiveTileManager.UpdateLiveTile(string.Empty, cycleTileData, new System.Uri(@"/MainPage.xaml", UriKind.Relative));
			}
		catch(Exception) { }
		}

	public static void HideCommonLiveTile()
		{
		// Removes the tile that ShowCommonLiveTile creates, found by the shared CommonLiveTileId.
		LiveTileManager.RemoveLiveTile(CommonLiveTileId);
		}

	public static bool IsCommonLiveTileEnabled()
		{
		// Reports whether a tile with CommonLiveTileId currently exists, which is the state Show
		// and Hide change.
		return LiveTileManager.IsLiveTileExists(CommonLiveTileId);
		}
	}
