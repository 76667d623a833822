using System;
using System.Text;
using UnityEngine;

/// <summary>
/// Keys, links and addresses of the game, and what it tells the server about the device. The
/// fields are static and not readonly; replace the placeholders with the game's own values.
/// </summary>
public static class GameSettings
{
    public static string Google_Public_Key = "YOUR_GOOGLE_PLAY_PUBLIC_KEY"; // Replace me!
    public static string Facebook_App_Link = "fb://page/YOUR_FACEBOOK_PAGE_ID"; // Replace me!
    public static string Facebook_Page_URL = "https://www.facebook.com/YOUR_FACEBOOK_PAGE"; // Replace me!
    public static string Version = "1.0";
    public static string API_URL = "https://YOUR_SERVER/api"; // Replace me!

    public static string GetRateURL()
    {
        if (Application.platform == RuntimePlatform.Android)
            return "market://details?id=com.elreno.choppyblocks";
        return "itms-apps://itunes.apple.com/app/idYOUR_APP_STORE_ID"; // Replace me!
    }

    public static string MD5(string _input)
    {
        byte[] _hash = System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(_input));
        return Convert.ToHexString(_hash).ToLower();
    }

    public static string GetPlatformTitle()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
            return "ios";
        return "android";
    }

    public static string GetDeviceId()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    public static string GetAdvertisingId()
    {
        // Made once and kept.
        string _id = PlayerPrefs.GetString("AdvertisingId", string.Empty);
        if (_id == string.Empty)
        {
            _id = Guid.NewGuid().ToString("N");
            PlayerPrefs.SetString("AdvertisingId", _id);
            PlayerPrefs.Save();
        }
        return _id;
    }

    public static string GetOperatingSystem()
    {
        return SystemInfo.operatingSystem;
    }
}
