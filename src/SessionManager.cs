/*
 * Keeps the player's coins and play statistics for the lifetime of the app. The first instance
 * becomes the static current, survives scene loads and reads its values from PlayerPrefs; any
 * later copy destroys itself. Update adds frame time to the session counters, and values are
 * written back on quit, on pause, after each game, after coin purchases and after a restore.
 * GetProgressData and RestoreProgress turn coins, the purchase total and the unlocked cubes into a
 * comma-separated "key: value" string and back, with cube lock state held in CubeSelection.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SessionManager : MonoBehaviour {

    public static SessionManager current;

    //Performance:
    public int Sessions;
    /// <summary>
    /// SessionLength covers only this run and is never saved; TotalSessionLength is saved and
    /// carries over.
    /// </summary>
    public float SessionLength;
    public float TotalSessionLength;
    public int BannerAdViews;
    public int InterstitialAdViews;
    public int GamePlays;
    public float AverageScore;

    //Currency:
    public int Coins;
    /// <summary>
    /// Also the default coin balance for a player with nothing saved.
    /// </summary>
    public int CubeCost = 50;
    public int LifeTimeCoins;

    //Finance:
    public float TotalPurchases;
    public int TotalCoinsPurchased;

    bool IsInit;

    private void Awake()
    {
        // A copy created by a reloaded scene destroys itself, so the first instance and its
        // counters survive.
        if (current == null) {
            if (!IsInit) {
                IsInit = true;

                current = this;
                DontDestroyOnLoad(this);

                LoadData ();
            }
        } else {
            Destroy (gameObject);
        }
    }
		
    //Update session length:
    private void Update()
    {
        float _timeDiff = Time.deltaTime;

        SessionLength += _timeDiff;
        TotalSessionLength += _timeDiff;
    }

    private void OnApplicationQuit()
    {
        SaveData ();
    }

    private void OnApplicationPause(bool paused)
    {
        if (paused) {
            SaveData ();
        }
    }

    void LoadData()
    {
        TotalSessionLength = PlayerPrefs.GetFloat ("TotalSessionLength", 0f);
        // Counts launches: each load adds one to the stored value, which the next SaveData writes
        // back.
        Sessions = PlayerPrefs.GetInt ("Sessions", 0) + 1;
        BannerAdViews = PlayerPrefs.GetInt ("BannerAdViews", 0);
        InterstitialAdViews = PlayerPrefs.GetInt ("InterstitialAdViews", 0);
        GamePlays = PlayerPrefs.GetInt ("GamePlays", 0);
        AverageScore = PlayerPrefs.GetFloat ("AverageScore", 0f);
        // A new player starts with CubeCost coins, enough for one cube.
        Coins = PlayerPrefs.GetInt ("Coins", CubeCost);
        LifeTimeCoins = PlayerPrefs.GetInt ("LifeTimeCoins", 0);
        TotalPurchases = PlayerPrefs.GetFloat ("TotalPurchases", 0f);
        TotalCoinsPurchased = PlayerPrefs.GetInt ("TotalCoinsPurchased", 0);
    }

    /// <summary>
    /// Only sets keys and does not call PlayerPrefs.Save; OnCubePurchase calls it explicitly.
    /// </summary>
    void SaveData()
    {
        PlayerPrefs.SetFloat("TotalSessionLength", TotalSessionLength);
        PlayerPrefs.SetInt ("Sessions", Sessions);
        PlayerPrefs.SetInt ("BannerAdViews", BannerAdViews);
        PlayerPrefs.SetInt ("InterstitialAdViews", InterstitialAdViews);
        PlayerPrefs.SetInt ("GamePlays", GamePlays);
        PlayerPrefs.SetFloat ("AverageScore", AverageScore);
        PlayerPrefs.SetInt ("Coins", Coins);
        PlayerPrefs.SetInt ("LifeTimeCoins", LifeTimeCoins);
        PlayerPrefs.SetFloat ("TotalPurchases", TotalPurchases);
        PlayerPrefs.SetInt ("TotalCoinsPurchased", TotalCoinsPurchased);
    }

    public void AddCoins(int _coins)
    {
        // The balance and the lifetime total grow by the same amount.
        Coins += _coins;
        LifeTimeCoins += _coins;
    }

    public void OnCoinsPurchase(int _coins)
    {
        // Only packs of 100, 500 and 2000 add 0.99, 2.99 and 9.99 to TotalPurchases; any other
        // count changes only TotalCoinsPurchased. The coin balance is not changed here.
        TotalCoinsPurchased += _coins;

        //Add finance value based on purchase:
        if (_coins == 100) {
            TotalPurchases += 0.99f;
        } else if (_coins == 500) {
            TotalPurchases += 2.99f;
        } else if (_coins == 2000) {
            TotalPurchases += 9.99f;
        }
        SaveData ();
    }

    public void OnGameOver(int score)
    {
        // Running mean weighted by the old play count, e.g. an average of 4 over 3 plays and a
        // score of 8 give (12 + 8) / 4 = 5.
        AverageScore = ((AverageScore * GamePlays) + score) / (GamePlays + 1);
        GamePlays++;
        SaveData ();
    }

    void OnAdView(bool isBanner)
    {
        if (isBanner) {
            BannerAdViews++;
        } else {
            InterstitialAdViews++;
        }
    }

    public bool CanBuyCube()
    {
        // Once every cube is unlocked this returns false, whatever the balance.
        if (CubeSelection.current.AllCubesUnlocked ()) {
            return false;
        }
        if (Coins >= CubeCost) {
            return true;
        }

        return false;
    }

    public void OnCubePurchase()
    {
        // The balance is floored at 0 and flushed to disk at once.
        Coins -= CubeCost;
        if (Coins < 0) {
            Coins = 0;
        }

        PlayerPrefs.SetInt ("Coins", Coins);
        PlayerPrefs.Save ();
    }

    public string GetProgressData()
    {
        // Produces, for example, "time: 12.5,coins: 40,purchases: 0.99,block: name," with a
        // trailing comma. InvariantCulture keeps a dot decimal point, matching StringToFloat.
        string _data = "time: " + TotalSessionLength.ToString (CultureInfo.InvariantCulture) + ",";
        _data += "coins: " + SessionManager.current.Coins + ",";
        _data += "purchases: " + SessionManager.current.TotalPurchases.ToString (CultureInfo.InvariantCulture) + ",";
        for (int i = 0; i < CubeSelection.current.textures.Length; i++) {
            string _textureName = CubeSelection.current.textures [i].name;
            if (!CubeSelection.current.IsCubeLocked (_textureName)) {
                _data += "block: " + _textureName + ",";
            }
        }

        return _data;
    }

    public void RestoreProgress(string _data)
    {
        bool _isLocksCleared = false;
        // Entries split on commas and then on colons; only those with exactly two parts count, so
        // the trailing empty entry is skipped. The time field is not restored.
        string[] _items = _data.Split (',');
        for (int i = 0; i < _items.Length; i++) {
            string[] _itemData = _items [i].Split (':');
            if (_itemData.Length == 2) {
                if (_itemData [0].Trim () == "coins") {
                    Coins = StringToInt(_itemData [1].Trim ());
                    CubeSelection.current.RefreshCoinsCount ();
                } 

                //Handle texture unlocks:
                if (_itemData [0].Trim () == "block") {
                    // All cubes are locked once, at the first block entry; data with no block
                    // entries keeps the current unlocks.
                    if (!_isLocksCleared) {
                        _isLocksCleared = true;
                        CubeSelection.current.LockAllCubes ();
                    }
                    CubeSelection.current.UnlockTexture (_itemData[1].Trim());
                }

                //Handle total purchases:
                if (_itemData [0].Trim () == "purchases") {
                    TotalPurchases = StringToFloat (_itemData [1].Trim ());
                }
            }
        }

        SaveData ();
    }

    int StringToInt(string _input)
    {
        int value = 0;
        // TryParse sets value to 0 on failure, so text that cannot be parsed restores as 0.
        int.TryParse (_input, out value);
        return value;
    }

    float StringToFloat(string _input)
    {
        float value = 0f;
        float.TryParse (_input, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        return value;
    }
}
