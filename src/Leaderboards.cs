/*
 * Connects the game to the platform's social service (Game Center through Unity's Social API on
 * iOS, Google Play Games on Android) to show a leaderboard and submit scores, and posts player
 * progress to a web API for cloud save and load. Init runs once per process from Awake and tries a
 * silent login only when a PlayerPrefs flag records an earlier successful login. A failed silent
 * login clears that flag, and a successful login started from ShowLeaderboards sets it. Cloud save
 * and load each make sure Play Games is activated and the user is logged in, then run a coroutine
 * that hides UIElements during a hashed form POST and reports the result in a status text.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames;
using System.Security.Cryptography;
using System.Text;

public class Leaderboards : MonoBehaviour
{
    /// <summary>
    /// Reassigned in every Awake, so it points to the most recently awakened instance and gives
    /// other scripts one shared access point.
    /// </summary>
    public static Leaderboards current = null;

    /// <summary>
    /// Used as the last part of the hashed string in both cloud requests and never sent as a form
    /// field itself.
    /// </summary>
    private string SecretHash = "YOUR_SECRET_HASH";
    private string GooglePlayClientId = "YOUR_GOOGLE_PLAY_CLIENT_ID";
    private string GooglePlayLeaderbordId = "YOUR_GOOGLE_PLAY_LEADERBOARD_ID";

    /// <summary>
    /// Static, so a Leaderboards created later in the same process skips the login logic in Init
    /// even though it still becomes current.
    /// </summary>
    private static bool isInit;
    /// <summary>
    /// When true, the next OnLoggedIn call clears it and opens the leaderboard once.
    /// </summary>
    private bool ShowLeaderbordsAfterLogin;

    public Text StatusText;
    public GameObject SettingsPanel;
    public GameObject ConfirmPanel;
    public Text ConfirmStatus;

    /// <summary>
    /// Static, so PlayGamesPlatform is configured and activated at most once per process.
    /// </summary>
    private static bool _GooglePlayInit = false;
    /// <summary>
    /// Set only while a save coroutine runs; both SaveToCloud and LoadFromCloud skip starting a
    /// coroutine while it is true.
    /// </summary>
    private bool _isSaving;
    /// <summary>
    /// Hidden while a cloud request is in flight and shown again when it finishes.
    /// </summary>
    public GameObject[] UIElements;


    void Awake()
    {
        current = this;

        Init();
    }

    void Init()
    {
        if (isInit) return;


        // A fresh install reads the default "no", so the first login is never silent and is left
        // to ShowLeaderboards.
        if (Application.platform == RuntimePlatform.IPhonePlayer
            && PlayerPrefs.GetString("GameCenterLoggedIn", "no") == "yes")
        {
            // Success changes nothing here; failure resets the flag so later launches stop trying
            // to log in silently.
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {

                }
                else
                {
                    PlayerPrefs.SetString("GameCenterLoggedIn", "no");
                    PlayerPrefs.Save();
                }
            });
        }


        // The Android branch reuses the same PlayerPrefs key as iOS for its login flag.
        if (Application.platform == RuntimePlatform.Android
            && PlayerPrefs.GetString("GameCenterLoggedIn", "no") == "yes")
        {
            // Play Games must be activated before Authenticate so that Social.localUser refers to
            // the Play Games user.
            InitGooglePlay();

            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {

                }
                else
                {
                    PlayerPrefs.SetString("GameCenterLoggedIn", "no");
                    PlayerPrefs.Save();
                }
            });
        }

        // Set right away rather than in the callbacks, because Authenticate completes
        // asynchronously.
        isInit = true;
    }


    void InitGooglePlay()
    {
        if (_GooglePlayInit)
            return;

        // Default client configuration; DebugLogEnabled then turns on the plugin's logging.
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();

        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.DebugLogEnabled = true;
        PlayGamesPlatform.Activate();

        _GooglePlayInit = true;
    }

    public void OnLoggedIn()
    {
        if (ShowLeaderbordsAfterLogin)
        {
            ShowLeaderbordsAfterLogin = false;

            ShowLeaderboards();
        }
    }

    public void ShowLeaderboards()
    {
        // Does nothing until Init has run.
        if (!isInit) return;

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Social.localUser.authenticated)
            {
                Social.ShowLeaderboardUI();
            }
            else
            {
                // Interactive login; only on success is the UI shown and the flag set to "yes", so
                // that Init logs in silently on later launches.
                Social.localUser.Authenticate((bool success) =>
                {
                    if (success)
                    {
                        Social.ShowLeaderboardUI();

                        PlayerPrefs.SetString("GameCenterLoggedIn", "yes");
                        PlayerPrefs.Save();
                    }
                }); 
            }
        }


        if (Application.platform == RuntimePlatform.Android)
        {
            // Needed because Init activates Play Games only when the saved flag is "yes".
            InitGooglePlay();

            if (Social.localUser.authenticated)
            {
                // Passing an id opens that particular leaderboard directly.
                PlayGamesPlatform.Instance.ShowLeaderboardUI(GooglePlayLeaderbordId);
            }
            else
            {
                Social.localUser.Authenticate((bool success) =>
                {
                    if (success)
                    {
                        PlayGamesPlatform.Instance.ShowLeaderboardUI(GooglePlayLeaderbordId);

                        PlayerPrefs.SetString("GameCenterLoggedIn", "yes");
                        PlayerPrefs.Save();
                    }
                });
            }            
        }
    }

    /// <summary>
    /// Returns from the confirm panel to the settings panel and clears both status texts.
    /// </summary>
    public void CloseConfirm()
    {
        SettingsPanel.SetActive(true);
        ConfirmPanel.SetActive(false);

        StatusText.text = string.Empty;
        ConfirmStatus.text = string.Empty;
    }

    /// <summary>
    /// Only swaps panels; the load itself starts when LoadFromCloud is called.
    /// </summary>
    public void ConfirmLoadCloud()
    {
        SettingsPanel.SetActive(false);
        ConfirmPanel.SetActive(true);

        ConfirmStatus.text = string.Empty;
    }

    /// <summary>
    /// If login fails, no coroutine starts and no status text changes.
    /// </summary>
    public void LoadFromCloud()
    {
        InitGooglePlay();

        if (Social.localUser.authenticated)
        {
            if(!_isSaving)
                StartCoroutine(_LoadFromCloud(Social.localUser.id));
        }
        else
        {
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    if (!_isSaving)
                        StartCoroutine(_LoadFromCloud(Social.localUser.id));
                }
            });
        }
    }

    public void SaveToCloud()
    {
        InitGooglePlay();

        if (Social.localUser.authenticated)
        {
            if (!_isSaving)
                StartCoroutine(_SaveToCloud(Social.localUser.id));
        }
        else
        {
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    if (!_isSaving)
                        StartCoroutine(_SaveToCloud(Social.localUser.id));
                }
            });
        }
    }

    private IEnumerator _SaveToCloud(string userid)
    {
        // Set before the request starts and cleared only after the UI is restored.
        _isSaving = true;

        for (int index = 0; index < UIElements.Length; index++)
            UIElements[index].SetActive(false);

        StatusText.text = "Saving...";

        // Hashed string is "userid:coins:progressdata:secret"; for user "a", 5 coins and data "d"
        // it is "a:5:d:" followed by SecretHash.
        string hash = GameSettings.MD5(userid + ":" + SessionManager.current.Coins + ":" + SessionManager.current.GetProgressData() + ":" + SecretHash);

        WWWForm form = new WWWForm();
        form.AddField("action", "saveprogress");
        form.AddField("userid", userid);
        form.AddField("data", SessionManager.current.GetProgressData());
        form.AddField("hash", hash);

        form.AddField("platform", GameSettings.GetPlatformTitle());
        form.AddField("version", GameSettings.Version);
        form.AddField("rnd", GameSettings.GetDeviceId());       
        form.AddField("coins", SessionManager.current.Coins);
        form.AddField("lifetimecoins", SessionManager.current.LifeTimeCoins);
        form.AddField("sessions", SessionManager.current.Sessions.ToString());
        form.AddField("sessiontime", SessionManager.current.SessionLength.ToString());
        form.AddField("totalsessiontime", SessionManager.current.TotalSessionLength.ToString());
        form.AddField("banneradviews", SessionManager.current.BannerAdViews);
        form.AddField("interstitialadviews", SessionManager.current.InterstitialAdViews);        
        form.AddField("coins", SessionManager.current.Coins);
        form.AddField("width", Screen.width);
        form.AddField("height", Screen.height);
        form.AddField("memory", SystemInfo.systemMemorySize);
        form.AddField("gpu", SystemInfo.graphicsMemorySize);
        form.AddField("advertid", GameSettings.GetAdvertisingId());
        form.AddField("os", GameSettings.GetOperatingSystem());
        form.AddField("average_score", SessionManager.current.AverageScore.ToString());
        form.AddField("gameplays", SessionManager.current.GamePlays.ToString());
        form.AddField("best_score", GameManager.current.GetBestScore().ToString());
        form.AddField("unlocked_cubes", CubeSelection.current.GetUnlockedCubesCount());
        form.AddField("coins_purchased", SessionManager.current.TotalCoinsPurchased.ToString());
        form.AddField("money_spent", SessionManager.current.TotalPurchases.ToString());
        
        
        // Passing a form makes WWW send a POST to GameSettings.API_URL.
        WWW www = new WWW(GameSettings.API_URL, form);

        yield return www;

        // Success requires both no transport error and a body that is exactly "OK".
        if (string.IsNullOrEmpty(www.error))
        {
            if(www.text == "OK")
            { 
                StatusText.text = "Saved!";
            }
        }

        // Any other outcome still leaves "Saving..." in the text, which is turned into "Error!"
        // here.
        if (StatusText.text == "Saving...")
            StatusText.text = "Error!";

        for (int index = 0; index < UIElements.Length; index++)
            UIElements[index].SetActive(true);

        _isSaving = false;

        yield return null;
    }

    private IEnumerator _LoadFromCloud(string userid)
    {
        for (int index = 0; index < UIElements.Length; index++)
            UIElements[index].SetActive(false);

        // Status goes to ConfirmStatus because loading runs from the confirm panel.
        ConfirmStatus.text = "Loading...";
        
        // Same hash format as the save, built from the local coins and progress data at the moment
        // of the call.
        string hash = GameSettings.MD5(userid + ":" + SessionManager.current.Coins + ":" + SessionManager.current.GetProgressData() + ":" + SecretHash);

        WWWForm form = new WWWForm();
        form.AddField("action", "loadprogress");
        form.AddField("userid", userid);
        form.AddField("coins", SessionManager.current.Coins);
        form.AddField("data", SessionManager.current.GetProgressData());
        form.AddField("hash", hash);
        

        WWW www = new WWW(GameSettings.API_URL, form);

        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {            
            // A body of "NO" means not found and an empty body is an error; any other body is
            // treated as progress data.
            if (www.text == "NO")
            {
                ConfirmStatus.text = "Not Found!";
            }
            else if (www.text == string.Empty)
            {
                ConfirmStatus.text = "Error!";
            }
            else
            {
                SessionManager.current.RestoreProgress(www.text);

                ConfirmStatus.text = string.Empty;
                // CloseConfirm clears StatusText, so "Loaded." must be set after it.
                CloseConfirm();
                StatusText.text = "Loaded.";
            }
        }
        else
        {
            ConfirmStatus.text = "Error!";
        }

        for (int index = 0; index < UIElements.Length; index++)
            UIElements[index].SetActive(true);

        yield return null;
    }

    /// <summary>
    /// Submits only when already logged in, never prompts for a login, and ignores the result.
    /// </summary>
    public void SubmitLeaderBoardScore(int score)
    {
        if (!isInit) return;

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Social.localUser.authenticated)
            {
                // iOS reports to a fixed leaderboard id string, while Android uses
                // GooglePlayLeaderbordId.
                Social.ReportScore(score, "ChoppyBlocksTopPlayers", (bool success) =>
                {

                });
            }
        }


        if (Application.platform == RuntimePlatform.Android)
        {
            // Also requires Play Games to be active, because Init activates it only when the login
            // flag is set.
            if (_GooglePlayInit)
            {
                if (Social.localUser.authenticated)
                {
                    Social.ReportScore(score, GooglePlayLeaderbordId, (bool success) =>
                    {

                    });
                }
            }
        }
    }

    string GetSavedData()
    {
        // Always returns an empty string.
        return string.Empty;
    }
}
