using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LegoConfigService : Service<LegoConfigService>
{
    const int goNumber = 18;
    const int configVersion = 8;

    [HideInInspector]
    public const string TargetPlatform = "android";
    public TextAsset BuiltInConfigFile;
    [HideInInspector]
    public LegoConfigData configData;

    public event Action<LegoConfigData> ConfigDataChanged = (LegoConfigData a) => { };

    protected override void InitService ()
    {
        #if !UNITY_EDITOR
        IsVersionExpired("1.0.1", "1.4.1");
        #endif

        ParseManifest(BuiltInConfigFile.text);

#if !UNITY_EDITOR && (!UNITY_WP8 || PEER_TEST)
        if(PlayerPrefs.GetInt("ConfigVersion", -1) < 6)
        {
            MySingleton<MasterController>.instance.DeleteDownloads();
        }

        if(PlayerPrefs.GetInt("ConfigVersion", -1) < configVersion)
        {
            PlayerPrefs.DeleteKey("DownloadConfig");
            PlayerPrefs.SetInt("ConfigVersion", configVersion);
        }

        string rawConfig = PlayerPrefs.GetString("DownloadConfig");

        if(!string.IsNullOrEmpty(rawConfig))
        {
            ParseManifest(rawConfig);

            string dateString = PlayerPrefs.GetString("ExpirationDate");
            long expireTime;
            if(!string.IsNullOrEmpty(dateString) && long.TryParse(dateString, out expireTime))
            {
                DateTime expirationDate = DateTime.FromBinary(expireTime);
                if(expirationDate > DateTime.UtcNow)
                {
                    CheckForAlerts();
                    return;
                }
            }
        }
#endif
        StartCoroutine(Coroutine_LoadConfig(GetConfigUrl()));
    }
    
    public void ForceLoadConfig()
    {
        StartCoroutine(Coroutine_LoadConfig(GetConfigUrl()));
    }

    private void ParseManifest(string config)
    {
        JSON json = new JSON();
        json.serialized = config; 
        json = json.ToJSON("configuration");

        if(json == null)
        {
            Debug.Log("parsing an invalid config file");
            return;
        }
        Debug.Log(json.serialized);

        configData = new LegoConfigData(json);
        ConfigDataChanged(configData);
    }
 
    void CheckForAlerts()
    {
        LegoConfigData.AlertData alertData = new LegoConfigData.AlertData();
        bool showDialog = false;

        if(configData.KillSwitch)
        {
            showDialog = true;
            alertData = configData.GetAlertData(LegoConfigData.AlertType.KILLSWITCH);
        }
        else if(IsVersionExpired(configData.MinimumVersion, CurrentBundleVersion.version))
        {
            showDialog = true;
            alertData = configData.GetAlertData(LegoConfigData.AlertType.MINVERSION);
        }

        if(showDialog)
        {
            ShowAlert(alertData);
        }
    }

    bool IsVersionExpired(string minVersion, string currVersion)
    {
        if(string.IsNullOrEmpty(minVersion))
        {
            return false;
        }

        char[] versionSplitChar = { '.' };
        string[] currVersionNumbers = currVersion.Split(versionSplitChar); 
        string[] minVersionNumbers = minVersion.Split(versionSplitChar); 

        int maxSections = currVersionNumbers.Length < minVersionNumbers.Length ? currVersionNumbers.Length : minVersionNumbers.Length;
        string[] maxBundle = currVersionNumbers.Length > minVersionNumbers.Length ? currVersionNumbers : minVersionNumbers;
        int i;
        for (i = 0; i < maxSections; i++) 
        {
            int currVersionNum = 0;
            int.TryParse(currVersionNumbers[i], out currVersionNum);
            int minVersionNum = 0;
            int.TryParse(minVersionNumbers[i], out minVersionNum);
            
            if(currVersionNum < minVersionNum)
            {
                return true;
            }

            if(currVersionNum > minVersionNum)
            {
                return false;
            }
        }

        for(; i < maxBundle.Length; i++)
        {
            int currVersionNum = 0;
            int.TryParse(maxBundle[i], out currVersionNum);
            
            if(currVersionNum != 0)
            {
                if(maxBundle == currVersionNumbers) // the bigger number has numbers left, it is more recent
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        return false;
    }

    
    void ShowAlert(LegoConfigData.AlertData alertData)
    {
        NativeAlert.ShowInescapableAlert(alertData.header, alertData.labelText);
    }

    IEnumerator Coroutine_LoadConfig(string url)
    {
        Debug.Log ("Fetching config file [" + url + "]");

        using (WWW www = new WWW(url))
        {
            yield return www;

            if(string.IsNullOrEmpty(www.error))
            {
                ParseManifest(www.text);
                long maxAge = GetMaxAge(www.responseHeaders);

#if !UNITY_EDITOR && (!UNITY_WP8 || PEER_TEST)
                DateTime expirationDate = DateTime.UtcNow;
                expirationDate =  expirationDate.AddSeconds(maxAge);

                PlayerPrefs.SetString("DownloadConfig", www.text);
                PlayerPrefs.SetString("ExpirationDate", expirationDate.ToBinary().ToString());

#endif
            }
            else
            {
                Debug.LogError("Manifest download error: " + www.error);
            }
        }

        CheckForAlerts();
    }

    private long GetMaxAge(Dictionary<string, string> responseHeaders)
    { 
        long expirationTimeInSeconds = 0;
        string cacheControlValue;
        responseHeaders.TryGetValue("CACHE-CONTROL", out cacheControlValue);

        if(cacheControlValue == null)
        {
            cacheControlValue = string.Empty;
        }

        System.Text.RegularExpressions.Regex maxAgeRegex = new System.Text.RegularExpressions.Regex(",?\\s?max\\-age\\s?=\\s?([0-9]+)\\s?,?");
        System.Text.RegularExpressions.Match maxAgeMatch = maxAgeRegex.Match(cacheControlValue);
        string matchString = maxAgeMatch.Value;

        if(string.IsNullOrEmpty(matchString))
        {
            return expirationTimeInSeconds;
        }

        // The digits alone: the match may end in a comma or a space.
        string expireInSecsString = maxAgeMatch.Groups[1].Value;

        if(!long.TryParse(expireInSecsString, out expirationTimeInSeconds))
        {
            expirationTimeInSeconds = 0;
        }

        return expirationTimeInSeconds;
    }
    
    string GetConfigUrl()
    {
        string country = LorreVexLocalization.instance.Get("lego-locale");
        string urlFormat = "https://config.example/{0}/go/{1}/2/{2}?format=json";
        return string.Format(urlFormat, country, goNumber, TargetPlatform);
    }
}
