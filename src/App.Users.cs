/*
 * Registers the app's user with a remote registry, using either an email address or a Facebook
 * login, and records success in PlayerPrefs. When the user is already registered, both entry
 * points just call success at once. Otherwise they store the success and fail callbacks, build a
 * JSON info string and start registerUser. That coroutine posts a form and passes the reply to
 * complete, or the transport error to error. complete and error each take the matching callback,
 * clear both fields and call it. A second request started before the first one finishes overwrites
 * the stored pair.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using Facebook.Unity;
using UnityEngine.SocialPlatforms;

public class AppUsers : UnityEngine.MonoBehaviour {

    /// <summary>
    /// Sent as its name in the type field of the registration form.
    /// </summary>
    public enum APPTYPE { UNSORTED, ALL, KID, GIRL, BOY, ADULT, UTILITY, CREATIVE };

    public delegate void Delegate();

    /// <summary>
    /// Callbacks of the request in progress; only one pair is kept at a time.
    /// </summary>
    private AppUsers.Delegate _success;
    private AppUsers.Delegate _fail;

    public static AppUsers Instance { get; set;}

    public AppUsers.APPTYPE AppType = APPTYPE.UNSORTED;

    /// <summary>
    /// Address of the user registry.
    /// </summary>
    public string registryUrl = "https://registry.example/appusers/?method=user.register";

    /// <summary>
    /// Stored as 1 or 0 under a PlayerPrefs key, so it survives restarts; complete sets it to true
    /// only when the registry answers with status ok.
    /// </summary>
    public static bool IsRegistered {
        get {
            return UnityEngine.PlayerPrefs.GetInt("NetAuth",0)==1;
        }
        set {
            UnityEngine.PlayerPrefs.SetInt("NetAuth",value ? 1 : 0);
        }
    }
    /// <summary>
    /// Holds the info string from the last registry reply that had no transport error; it is empty
    /// until something has been stored.
    /// </summary>
    public static string UserInfo {
        get {
            return UnityEngine.PlayerPrefs.GetString("UserInfo");
        }
        set {
            UnityEngine.PlayerPrefs.SetString("UserInfo",value);
        }
    }

    private static Action<bool> ah;
    void Start(){
        // Starts platform social authentication with a callback that ignores the result, then
        // initializes the Facebook SDK that LoginFBAndRegisterUser relies on.
        UnityEngine.Social.localUser.Authenticate( (bool success) => { return; });
        FB.Init();
    }
    /// <summary>
    /// Maps the system language to a two-letter code for the locale field. All three Chinese
    /// variants give zh, Norwegian gives nb, and Unknown or any unlisted language falls back to en.
    /// </summary>
    string toLocale(UnityEngine.SystemLanguage language){
        switch(language){
            case UnityEngine.SystemLanguage.Afrikaans:
                return "af";
            case UnityEngine.SystemLanguage.Arabic:
                return "ar";
            case UnityEngine.SystemLanguage.Basque:
                return "eu";
            case UnityEngine.SystemLanguage.Belarusian:
                return "be";
            case UnityEngine.SystemLanguage.Bulgarian:
                return "bg";
            case UnityEngine.SystemLanguage.Catalan:
                return "ca";
            case UnityEngine.SystemLanguage.ChineseSimplified: 
                return "zh";
            case UnityEngine.SystemLanguage.ChineseTraditional: 
                return "zh";
            case UnityEngine.SystemLanguage.Chinese: 
                return "zh";
            case UnityEngine.SystemLanguage.Czech: 
                return "cs";
            case UnityEngine.SystemLanguage.Danish: 
                return "da";
            case UnityEngine.SystemLanguage.Dutch: 
                return "nl";
            case UnityEngine.SystemLanguage.English: 
                return "en";
            case UnityEngine.SystemLanguage.Estonian: 
                return "et";
            case UnityEngine.SystemLanguage.French: 
                return "fr";
            case UnityEngine.SystemLanguage.German: 
                return "de";
            case UnityEngine.SystemLanguage.Greek: 
                return "el";
            case UnityEngine.SystemLanguage.Hebrew: 
                return "he";
            case UnityEngine.SystemLanguage.Hungarian: 
                return "hu";
            case UnityEngine.SystemLanguage.Icelandic: 
                return "is";
            case UnityEngine.SystemLanguage.Indonesian: 
                return "id";
            case UnityEngine.SystemLanguage.Italian: 
                return "it";
            case UnityEngine.SystemLanguage.Japanese: 
                return "ja";
            case UnityEngine.SystemLanguage.Korean: 
                return "ko";
            case UnityEngine.SystemLanguage.Latvian: 
                return "lv";
            case UnityEngine.SystemLanguage.Lithuanian: 
                return "lt";
            case UnityEngine.SystemLanguage.Norwegian: 
                return "nb";
            case UnityEngine.SystemLanguage.Polish: 
                return "pl";
            case UnityEngine.SystemLanguage.Portuguese: 
                return "pt";
            case UnityEngine.SystemLanguage.Romanian: 
                return "ro";
            case UnityEngine.SystemLanguage.Russian: 
                return "ru";
            case UnityEngine.SystemLanguage.SerboCroatian: 
                return "sr";
            case UnityEngine.SystemLanguage.Slovak: 
                return "sk";
            case UnityEngine.SystemLanguage.Slovenian: 
                return "sl";
            case UnityEngine.SystemLanguage.Spanish: 
                return "es";
            case UnityEngine.SystemLanguage.Swedish: 
                return "sv";
            case UnityEngine.SystemLanguage.Thai: 
                return "th";
            case UnityEngine.SystemLanguage.Turkish: 
                return "tr";
            case UnityEngine.SystemLanguage.Ukrainian: 
                return "uk";
            case UnityEngine.SystemLanguage.Vietnamese: 
                return "vi";
            case UnityEngine.SystemLanguage.Unknown:
                return "en";
            default:
                return "en";
        }    
    }
    /// <summary>
    /// Only the first instance persists across scenes; a later one destroys just its component.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
		{
			DontDestroyOnLoad( this.gameObject );
			Instance = this;
        }
        else
        {
            Destroy(this);
        }
    }

    /// <summary>
    /// When the user is already registered but success is null, the first branch is not taken and a
    /// new registration is sent anyway.
    /// </summary>
    public void LoginEmailAndRegisterUser(string email, AppUsers.Delegate success, AppUsers.Delegate fail = null) {
        
        if (IsRegistered && success != null)
        {
            success();
            
        }
        else
        { 
            _success = success;
            _fail = fail;

            DateTime localDate = DateTime.Now;
            // Offset from UTC in whole hours only. Example: at UTC+5:30 the difference is 5:30 and
            // Hours gives 5; west of UTC it is negative.
            int utcTime = (localDate - localDate.ToUniversalTime()).Hours;

            Dictionary<string, object> info = new Dictionary<string, object>();
            info.Add("locale", toLocale(UnityEngine.Application.systemLanguage));
            info.Add("timezone", utcTime);
            info.Add("name", String.Empty);
            info.Add("email", email);
            // The serialized dictionary becomes the info field, posted alongside the email.
            StartCoroutine(registerUser(email, MiniJSON.Json.Serialize(info)));
        }
            
    }
    /// <summary>
    /// Asks Facebook for the profile, email and friends read permissions; the result arrives in
    /// OnFBLoginComplete.
    /// </summary>
    public void LoginFBAndRegisterUser(AppUsers.Delegate success, AppUsers.Delegate fail = null) { 
        
        if (IsRegistered && success != null)
        {
            success();
            
        }
        else
        { 
            _success = success;
            _fail = fail;

            List<string> permissions = new List<string>();
            permissions.Add("public_profile");
            permissions.Add("email");
            permissions.Add("user_friends");

            FB.LogInWithReadPermissions(permissions, OnFBLoginComplete);
        }
    }
    private void OnFBLoginComplete(IResult result) {
        // Runs whether or not login succeeded; a cancelled or failed login asks for no profile.
        if (result.Cancelled || !string.IsNullOrEmpty(result.Error)) {
            error("Error: " + result.RawResult);
            return;
        }
        // Requests the user's fields from the Graph API; the whole raw reply later becomes the
        // info field.
        FB.API("/me?fields=id,birthday,devices,education,locale,religion,timezone,gender,name,email", HttpMethod.GET, OnFBGetInfoComplete);
    }
    
    private void OnFBGetInfoComplete(IResult result) {
        
        UnityEngine.Debug.Log("get info: " + result.RawResult);
        // The as-cast gives null when the reply is not a JSON object, which the next check treats
        // as an error.
        Dictionary<string,object> info = MiniJSON.Json.Deserialize(result.RawResult) as Dictionary<string,object>;
        // A reply without an email field (the permission was declined, or an error) registers nothing.
        if (info == null || !info.ContainsKey("email")) {
            error("Error: " + result.RawResult);
            return;
        }
        string email = info["email"].ToString();
        
        // The raw Graph reply, not the parsed dictionary, is sent as info and later saved to
        // UserInfo.
        StartCoroutine(registerUser(email, result.RawResult));
    }
    

    /// <summary>
    /// Posts the form to registryUrl and waits for the reply. After a transport error it calls
    /// error. Otherwise the body goes to complete, and the info string is saved to UserInfo
    /// whatever status the body reports.
    /// </summary>
    IEnumerator registerUser(string email, string info) {

        UnityEngine.WWWForm form = new UnityEngine.WWWForm();
        form.AddField("email", email);
        form.AddField("type", AppType.ToString());
        form.AddField("platform", UnityEngine.Application.platform.ToString());
        form.AddField("info", info);
        form.AddField("appname", UnityEngine.Application.productName);
        form.AddField("appid", UnityEngine.Application.bundleIdentifier);

        
        UnityEngine.WWW www = new UnityEngine.WWW(registryUrl, form);       
        // Yielding the WWW object resumes the coroutine once the request has finished.
        yield return www;
        if (!string.IsNullOrEmpty(www.error)) {
            error("Error: " + www.error);
        }
        else {
            complete(www.text);
            UserInfo = info;
        }
    }

    private void complete(string data) {
        UnityEngine.Debug.Log(data);
        
        Dictionary<string,object> dict = MiniJSON.Json.Deserialize(data) as Dictionary<string,object>;
        // Expects a JSON object with a status key; only the exact string ok counts as success.
        string status = dict["status"].ToString();

        if (status == "ok") {

            // The callback is taken and both fields are cleared before the call, so a registration
            // started from inside the callback keeps its own callbacks.
            AppUsers.Delegate fn = _success;
            _success = null;
            _fail = null;

            if (fn != null) { fn(); }

            // IsRegistered is set only after the success callback returns, so code inside that
            // callback still sees false.
            IsRegistered = true;
        }
        else {
            
            AppUsers.Delegate fn = _fail;
            _success = null;
            _fail = null;

            if (fn != null) { fn(); }
            
        }
    }
    /// <summary>
    /// On an error the callbacks are dropped after calling fail.
    /// </summary>
    private void error(string data) {
        // Both fields are cleared before the log and the fail call.
        AppUsers.Delegate fn = _fail;
        _success = null;
        _fail = null;
        UnityEngine.Debug.Log(data);

        if (fn != null) { fn(); }
    }
}
