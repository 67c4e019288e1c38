using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System;
using System.Runtime.InteropServices;
using System.Text;


namespace FacebookCross.Facebook
{
    /// <summary>
    /// Single shared instance, created by GetFacebookInstance. CurrentInstance stays null until one
    /// of those methods runs, and the helper's replies go through it.
    /// </summary>
    public class Facebook
    {
        internal enum ResultType
        {
            Error = 0,
            Success
        }

        const string facebookBaseUrl = "https://graph.facebook.com/";
        const string redirectUri = "https://www.facebook.com/connect/login_success.html";
        /// <summary>
        /// PlayerPrefs value has the form "appId|token|perm1;perm2|expiry", written by
        /// SaveLogInInfo and read by LoadLogInInfo.
        /// </summary>
        const string facebookPlayerPrefsDataKey = "FB_LoginInfo";

        /// <summary>
        /// These names are passed to the page with every call so it can route replies back. They
        /// must match the helper GameObject's name and its method names.
        /// </summary>
        public const string helperGameObjectName = "FacebookCrossHelper";
        public const string helperLoginCallBackFunction = "CallResponseLoginComplete";
        public const string helperCallBackFunction = "CallResponseComplete";

        string facebookAppId = string.Empty;
        string accessToken = string.Empty;

        DateTime expiresIn;
        bool isShowErrorOnLog = true;
        int timeOut = 15;
        bool isLoginProcessActive = false;
        string[] permissions;

        static Facebook instance;
        ActionManager actionManager;

        public bool IsLoginProcessActive
        {
            get { return isLoginProcessActive; }
        }

        public bool IsUserLogin
        {
            get
            {
                // Login state is only a non-empty token. ExpiresIn is not checked here.
                return !string.IsNullOrEmpty(accessToken);
            }
        }

        public static Facebook CurrentInstance
        {
            get { return instance; }
        }

        public bool IsShowErrorOnLog
        {
            get { return isShowErrorOnLog; }
            set { isShowErrorOnLog = value; }
        }

        /// <summary>
        /// Facebook App > Dashboard > App ID (Required for LogIn())
        /// </summary>
        public string FacebookAppId
        {
            set { facebookAppId = value; }
        }

        /// <summary>
        /// Acces Token received from Facebook after LogIn process
        /// </summary>
        public string AccessToken
        {
            get { return accessToken; }
            set { accessToken = value; }

        }

        /// <summary>
        /// Set TimeoOut Second for Request. Default is 15.
        /// </summary>
        public int TimeOut
        {
            get { return timeOut; }
            set { timeOut = value; }
        }

        /// <summary>
        /// Granted Premissions
        /// </summary>
        public string[] Permissions
        {
            get
            {
                return permissions;
            }
        }

        /// <summary>
        /// Token Expire Date
        /// </summary>
        public DateTime ExpiresIn
        {
            get { return expiresIn; }
        }

        /// <summary>
        /// Loading the saved info here lets a token from an earlier session be used before LogIn is
        /// called.
        /// </summary>
        Facebook()
        {
            actionManager = new ActionManager();
            LoadLogInInfo();
        }

        static Facebook()
        {
        }

        /// <summary>
        /// Get instance of Facebook.
        /// </summary>
        /// <param name="facebookAppId">Set FacebookAppId to use. If you do not know it, go to Facebook Developer Page. Facebook Dashboard Page > APP ID</param>
        /// <param name="isShowErrorOnLog">Show all Error Message on Debug Console for Error Track. Default is true.</param>
        /// <param name="timeOut">Set Time Out for every Request. Default is 15</param>
        /// <returns></returns>
        public static Facebook GetFacebookInstance(string facebookAppId, bool isShowErrorOnLog = true, int timeOut = 15)
        {
            // Later calls overwrite the app id, log flag and timeout on the shared instance.
            if (instance == null)
                instance = new Facebook();

            instance.facebookAppId = facebookAppId;
            instance.isShowErrorOnLog = isShowErrorOnLog;
            instance.timeOut = timeOut;
            return instance;
        }

        public static Facebook GetFacebookInstance()
        {
            if (instance == null)
                instance = new Facebook();

            return instance;
        }

        /// <summary>
        /// Generic Request GET. You have to set correct request function and it's parameters. Call Back action will be fired after Request complete!
        /// </summary>
        /// <param name="function">Request Function name, please <example>"me/name</example> for example function name</param>
        /// <param name="parametres">Request Function Parametres</param>
        /// <param name="callBackAction">Return Call Back action when finish the request</param>
        /// <param name="timeOut">Override Time Out for this request</param>
        public void RequestGet(string function, Dictionary<string, object> parametres, Action<RequestResult> callBackAction = null, int timeOut = 10)
        {
            // Each request sends its own timeOut argument, which defaults to 10.
            RequestGetCross(CombineFunctionAndParams(function, parametres), callBackAction, timeOut);
        }

        /// <summary>
        /// Generic Request GET. You have to set correct request function and it's parameters. Call Back action will be fired after Request complete!
        /// </summary>
        /// <param name="requestUrl">web request url</param>
        /// <param name="callBackAction">Return Call Back action when finish the request</param>
        /// <param name="timeOut">Override Time Out for this request</param>
        public void RequestGet(string requestUrl, Action<RequestResult> callBackAction = null, int timeOut = 10)
        {
            // requestUrl is appended to the base URL as is, with no access_token added.
            RequestGetCross(string.Format("{0}{1}", facebookBaseUrl, requestUrl), callBackAction, timeOut);
        }

        /// <summary>
        /// Generic Request POST. You have to set correct request function and it's parameters. Call Back action will be fired after Request complete!
        /// </summary>
        /// <param name="requestUrl">web request url</param>
        /// <param name="callBackAction">Return Call Back action when finish the request</param>
        /// <param name="byteData">If you want to send any byte data</param>
        /// <param name="timeOut">Override Time Out for this request</param>
        public void RequestPost(string requestUrl, Action<RequestResult> callBackAction = null, byte[] byteData = null, int timeOut = 10)
        {
            RequestPostCross(string.Format("{0}{1}", facebookBaseUrl, requestUrl), callBackAction, byteData, timeOut);
        }


        /// <summary>
        /// Generic Request POST. You have to set correct request function and it's parameters. Call Back action will be fired after Request complete!
        /// </summary>
        /// <param name="function">Request Function name, please <example>"me/name</example> for example function name</param>
        /// <param name="parametres">Request Function Parametres</param>
        /// <param name="callBackAction">Return Call Back action when finish the request</param>
        /// <param name="byteData">If you want to send any byte data</param>
        /// <param name="timeOut">Override Time Out for this request</param>
        public void RequestPost(string function, Dictionary<string, object> parametres, Action<RequestResult> callBackAction = null, byte[] byteData = null, int timeOut = 10)
        {
            RequestPostCross(CombineFunctionAndParams(function, parametres), callBackAction, byteData, timeOut);
        }

        /// <summary>
        /// Clear PlayerPrefs Log Info and Reset Token.
        /// </summary>
        public void LogOut()
        {
            // Only the token is cleared. App id, permissions and expiry stay in memory until the
            // next login or load.
            accessToken = string.Empty;
            PlayerPrefs.DeleteKey(facebookPlayerPrefsDataKey);
        }

        void RequestPostCross(string url, Action<RequestResult> callBackAction, byte[] byteData, int timeOut)
        {
            // The key is pushed before the token check so the error below can still reach the
            // callback synchronously.
            var callBackKey = actionManager.PushAction(callBackAction);

            if (string.IsNullOrEmpty(accessToken))
            {
                CallResponseComplete(ResultType.Error, "First use LogIn() function", callBackKey);
                return;
            }

            // Calls the page's JavaScript function. The reply arrives later through the helper's
            // CallResponseComplete.
            Application.ExternalCall("HttpPost", url, callBackKey, byteData, timeOut, helperGameObjectName, helperCallBackFunction);
        }

        void RequestGetCross(string url, Action<RequestResult> callBackAction, int timeOut)
        {
            var callBackKey = actionManager.PushAction(callBackAction);

            if (string.IsNullOrEmpty(accessToken))
            {
                CallResponseComplete(ResultType.Error, "First use LogIn() function", callBackKey);
                return;
            }

            Application.ExternalCall("HttpGet", url, callBackKey, timeOut, helperGameObjectName, helperCallBackFunction);
        }

        /// <summary>
        /// Auth LoginOnWeb from www.Facebook.com. After Login is success "CallBackAction" will fire with result.
        /// To use this function, you have to set APP Id from "Facebook.GetFacebookInstance(FacebookAppId).FacebookAppId = "1234567890;"" and permissions List
        /// Please Look this link for permissions. <url> https://developers.facebook.com/docs/facebook-login/permissions#reference-public_profile </url>)
        /// </summary>
        /// <param name="permissions">Permissions</param>
        /// <param name="callBackAction">callBackAction</param>
        public void LogIn(string[] permissions, Action<RequestResult> callBackAction = null)
        {
            var callBackKey = actionManager.PushAction(callBackAction);

            if (string.IsNullOrEmpty(facebookAppId))
            {
                CallResponseLoginComplete((int)ResultType.Error, "FacebookAppId can not NULL", callBackKey);
                return;
            }

            if (permissions == null)
            {
                CallResponseLoginComplete((int)ResultType.Error, "Permissions can not NULL", callBackKey);
                return;
            }

            // The page gets the authorize URL, the redirect to watch for, and the routing data for
            // the login reply.
            Application.ExternalCall("LogIn", GetFacebookLoginUrl(permissions), redirectUri, callBackKey, helperGameObjectName, helperLoginCallBackFunction);
            // Requested permissions are held here and become Permissions only after a successful
            // login.
            requestedPermissions = permissions;
            isLoginProcessActive = true;
        }

        /// <summary>
        /// For Internal Use Only
        /// </summary>
        /// <param name="result"></param>
        internal void CallResponseComplete(int resultTypeInt, string result, string callBackKey)
        {
            // Popping removes the key, so a callback fires at most once. Replies with no matching
            // key are dropped before any logging.
            var callBack = actionManager.PopAction(callBackKey);
            if (callBack == null)
                return;

            var requestResult = new RequestResult();
            // Values other than 0 or 1 match no case, so the popped callback is never called.
            var resultType = (ResultType)resultTypeInt;
            switch (resultType)
            {
                case ResultType.Error:
                    if (isShowErrorOnLog)
                        Debug.LogError(result);
                    requestResult.error = result;
                    requestResult.requestStatus = RequestResult.RequestCompleteStatus.Error;
                    callBack(requestResult);
                    break;
                case ResultType.Success:
                    try
                    {
                        // Success payloads are tried as base64 first, which carries binary data
                        // such as images. Text that is not base64 is kept unchanged.
                        requestResult.bytes = Convert.FromBase64String(result);
                    }
                    catch (Exception)
                    {
                        requestResult.stringResult = result;
                    }
                    requestResult.requestStatus = RequestResult.RequestCompleteStatus.Success;
                    callBack(requestResult);
                    break;
            }
        }

        private string[] requestedPermissions;
        internal void CallResponseLoginComplete(int resultTypeInt, string result, string callBackKey)
        {
            // Cleared before the key lookup, so any reply, even one without a callback, ends the
            // login process.
            isLoginProcessActive = false;
            var callBack = actionManager.PopAction(callBackKey);
            if (callBack == null)
                return;

            var requestResult = new RequestResult();
            var resultType = (ResultType)resultTypeInt;
            switch (resultType)
            {
                case ResultType.Error:
                    requestResult.error = result;
                    requestResult.requestStatus = RequestResult.RequestCompleteStatus.Error;
                    callBack(requestResult);
                    break;
                case ResultType.Success:
                    // ParseTokens sets accessToken and expiresIn. It must run first because
                    // SaveLogInInfo reads both.
                    ParseTokens(result);
                    permissions = requestedPermissions;
                    SaveLogInInfo(facebookAppId, requestedPermissions, accessToken);
                    // The callback gets the whole login reply, readable through Text as UTF-8.
                    requestResult.bytes = Encoding.UTF8.GetBytes(result);
                    requestResult.requestStatus = RequestResult.RequestCompleteStatus.Success;
                    callBack(requestResult);
                    break;
            }
        }

        internal void CallResponseComplete(ResultType resultType, string result, string callBack)
        {
            CallResponseComplete((int)resultType, result, callBack);
        }

        /// <summary>
        /// Try to Load Lastest Log In Info Data.
        /// </summary>
        public void LoadLogInInfo()
        {
            var dataString = PlayerPrefs.GetString(facebookPlayerPrefsDataKey);
            var dataArray = dataString.Split('|');

            // A missing or malformed saved value has a piece count other than four, so the current
            // fields stay unchanged.
            if (dataArray.Length == 4)
            {
                facebookAppId = dataArray[0];
                accessToken = dataArray[1];
                permissions = dataArray[2].Split(';');
                // Parses the string written by expiresIn.ToString() in SaveLogInInfo.
                expiresIn = DateTime.Parse(dataArray[3]);
            }
        }

        /// <summary>
        /// For Internal Use Only
        /// </summary>
        void SaveLogInInfo(string facebookAppId, string[] permissionsArray, string accessToken)
        {
            // The ';' and '|' separators must match the splits in LoadLogInInfo.
            var permissions = string.Join(";", permissionsArray);
            var result = string.Format("{0}|{1}|{2}|{3}", facebookAppId, accessToken, permissions, expiresIn.ToString());
            PlayerPrefs.SetString(facebookPlayerPrefsDataKey, result);
        }

        string GetFacebookLoginUrl(string[] permissions)
        {
            // With response_type=token the token comes back in the redirect URL's fragment, which
            // ParseTokens reads.
            return string.Format("{0}oauth/authorize?client_id={1}&redirect_uri={2}&scope={3}&display=popup&response_type=token", facebookBaseUrl, facebookAppId, redirectUri, BuildPermissionText(permissions));
        }

        string BuildPermissionText(string[] permissions)
        {
            if (permissions == null)
                return string.Empty;

            var perms = string.Empty;
            for (int i = 0; i < permissions.Length; i++)
            {
                perms += permissions[i] + ",";
            }

            // Example: {"email","user_friends"} gives "email,user_friends".
            return perms.TrimEnd(',');
        }

        string BuildParams(Dictionary<string, object> parametres)
        {
            var parms = string.Empty;
            foreach (KeyValuePair<string, object> pair in parametres)
            {
                // Example: {fields:"id", access_token:"abc"} gives "fields=id&access_token=abc". A
                // null value gives "key="; each value is escaped, so "a&b #1" gives "a%26b%20%231".
                parms += string.Format("{0}={1}&", pair.Key, Uri.EscapeDataString(Convert.ToString(pair.Value)));
            }

            return parms.TrimEnd('&');
        }

        void ParseTokens(string responseData)
        {
            var accessTokenSearch = "#access_token=";
            // Everything before '#' is dropped. Example: "…#access_token=abc&expires_in=3600"
            // gives token "abc" and an expiry of now plus 3600 seconds. Each value ends at the next
            // '&', and other parameters may stand between or after the two.
            var index = responseData.IndexOf('#');
            responseData = responseData.Substring(index, responseData.Length - index);
            string regexMatch = string.Format("{0}{1}&(?:.*&)?expires_in={2}", accessTokenSearch, @"(?<access_token>[^&]+)", @"(?<expires_in>[^&]+)");
            var regex = new Regex(regexMatch);
            var match = regex.Match(responseData);
            this.accessToken = match.Groups["access_token"].Value;
            this.expiresIn = DateTime.Now.AddSeconds(double.Parse(match.Groups["expires_in"].Value));
        }

        string CombineFunctionAndParams(string function, Dictionary<string, object> parametres)
        {
            if (parametres == null)
            {
                parametres = new Dictionary<string, object>();
            }
            else
            {
                // A copy, so the caller's dictionary is left as it was and can be passed in again.
                parametres = new Dictionary<string, object>(parametres);
            }
            parametres.Add("access_token", accessToken);

            var url = string.Format("{0}{1}?{2}", facebookBaseUrl, function, BuildParams(parametres));
            // The values are escaped by BuildParams; Uri keeps their escapes as they are.
            return new Uri(url).AbsoluteUri;
        }

        /// <summary>
        /// Get MyFacebook Info 
        /// </summary>
        /// <param name="callAction"></param>
        public void GetMyFacebookInfo(Action<RequestResult> callAction = null)
        {
            // With no "fields" parameter, "me" returns the default profile fields.
            RequestGet("me", null, callAction, 10);
        }

        /// <summary>
        /// Get Player Id
        /// </summary>
        /// <param name="callAction"></param>
        public void GetMyFacebookId(Action<RequestResult> callAction = null)
        {
            var parametres = new Dictionary<string, object>();
            parametres["fields"] = "id";
            RequestGet("me", parametres, callAction);
        }

        /// <summary>
        /// Get Player Name
        /// </summary>
        /// <param name="callAction"></param>
        public void GetMyFacebookName(Action<RequestResult> callAction = null)
        {
            var parametres = new Dictionary<string, object>();
            parametres["fields"] = "name";
            RequestGet("me", parametres, callAction);
        }

        /// <summary>
        /// Get MyFacebook Photo. You have to byte convert then on "requestResult".
        /// </summary>
        /// <param name="callAction"></param>
        public void GetMyFacebookPhoto(Action<RequestResult> callAction = null)
        {
            RequestGet("me/picture", null, callAction);
        }

        /// <summary>
        /// Get Facebook Friend List Who Uses Your Game
        /// </summary>
        /// <param name="callAction"></param>
        public void GetMyFacebookFriendGamePlayerList(Action<RequestResult> callAction = null)
        {
            var parametres = new Dictionary<string, object>();
            // '+' stands in for spaces inside the query text.
            parametres["q"] = "select+uid,name,pic_square+from+user+where+uid+in+(select+uid2+from+friend+where+uid1=me())+and+is_app_user=1";
            RequestGet("fql", parametres, callAction);
        }

        /// <summary>
        /// Get Facebook Friend List
        /// </summary>
        /// <param name="callAction"></param>
        public void GetFacebookFriendList(Action<RequestResult> callAction = null)
        {
            RequestGet("me/friends", null, callAction);
        }

        /// <summary>
        /// Make a Post anaction in my wall. It works, for example you bete your best score, and i want to share with your friend. 
        /// </summary>
        /// <param name="message">What you want to Post from your wall</param>
        /// <param name="link">(OPTIONAL) Link title. For example, "My best score in 'NyanCat': 320'"</param>
        /// <param name="pictureLink">(OPTIONAL) Show in Post from your wall </param>
        public void PostMessageOnMyWall(string message, string link = null, string pictureLink = null, Action<RequestResult> callAction = null)
        {
            // Fails only when all three are empty. The key is pushed inline so the error still
            // reaches callAction.
            if (string.IsNullOrEmpty(message) && string.IsNullOrEmpty(link) && string.IsNullOrEmpty(pictureLink))
            {
                CallResponseComplete(ResultType.Error, "All Params can not NULL", actionManager.PushAction(callAction));
                return;
            }

            var parametres = new Dictionary<string, object>();
            // message is always sent, even when null or empty.
            parametres["message"] = message;

            if (!string.IsNullOrEmpty(link))
                parametres["link"] = link;

            if (!string.IsNullOrEmpty(pictureLink))
                parametres["picture"] = pictureLink;

            RequestPost("me/feed", parametres, callAction);
        }

        /// <summary>
        /// Upload Photo on Your Wall.
        /// </summary>
        /// <param name="byteData">Bytes of photo. It could be Texture2D.EncodeToPng()</param>
        /// <param name="message">(OPTIONAL)Photo description.</param>
        public void PostPhotoOnMyWall(byte[] byteData, Action<RequestResult> callAction = null, string message = null)
        {
            var parametres = new Dictionary<string, object>();
            // A null message is sent as an empty value.
            parametres["message"] = message == null ? string.Empty : message;

            // The photo travels as byteData, while message goes in the query string.
            RequestPost("me/photos", parametres, callAction, byteData);
        }
    }
}
