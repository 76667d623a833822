/*
 * Runs one round of a platform-hopping game and its menus. Awake builds a fixed pool of ten
 * platforms, laid out left to right under a holder object, plus pools of splash and shimmer
 * objects. Update recycles any platform it finds inactive by moving it past the rightmost one.
 * MoveCamera is called on each landing and raises the score, the combo and the target x that
 * LateUpdate eases this object's rigidbody toward. GameOver saves the best score, shows the
 * restart UI and an interstitial, then reloads the scene through RestartGame. The static Restarts
 * counter outlives each reload and decides whether OnLoaded shows the start menu or activates the
 * player directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Elreno.Adrotator;

public class GameManager : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so other scripts reach the instance of the currently loaded scene through it.
	/// </summary>
	public static GameManager current = null;
    /// <summary>
    /// Static, so it keeps its value across SceneManager.LoadScene reloads; it is zero only on the
    /// first load of the app.
    /// </summary>
    private static int Restarts = 0;
	public GameObject PlatformPrefab;
	List<GameObject> platforms = new List<GameObject>();

	/// <summary>
	/// Most recent platform that raised the score in MoveCamera; _GameOver puts the best-score
	/// marker on it.
	/// </summary>
	GameObject lastPlatform = null;

	public GameObject SplashPrefab;
	List<GameObject> splashes = new List<GameObject> ();

	public GameObject ShimmerPrefab;
	List<GameObject> shimmers = new List<GameObject>();

	public GameObject CoinPrefab;

	public GameObject BestScorePrefab;

	public GameObject Shop;
	public GameObject OpenShopButton;
	public GameObject ShopCloseButton;

	Rigidbody _rigidbody;

	public GameObject Loading;
	/// <summary>
	/// Set by OnLoaded; until then Update ignores start, restart and quit input and does not
	/// recycle platforms.
	/// </summary>
	bool _isLoaded;

	public Text Score;
	public Text BestScore;
	public Text Coins;
	public GameObject CoinIcon;
	public GameObject TapToRestart;
	public GameObject GrayOverlay;

	//StartMenu Buttons:
	public GameObject PlayButton;
	public GameObject CubeSelectionButton;
	public GameObject ReturnButton;
	public GameObject PlayerObj;
	public GameObject Logo;
	public GameObject LeaderboardsButton;
	public GameObject SettingsButton;
	public GameObject LikeButton;
	public GameObject RateButton;
	public GameObject SettingsPanel;
	public GameObject ConfirmPanel;
	public GameObject SettingsCloseButton;
	public GameObject ConfirmCloseButton;
	public Text SettingsStatus;
	public GameObject NewCubeNotification;

	int _score = 0;
	int _bestScore;
	/// <summary>
	/// Number of platforms placed so far in this scene, recycled ones included; it drives the width
	/// shrink and which platform gets the best-score marker.
	/// </summary>
	int _platformCounter;
	/// <summary>
	/// Target x for the rigidbody. It only grows, always to 7 units left of the latest scoring
	/// platform.
	/// </summary>
	float _xPos;

	/// <summary>
	/// Raised by OnApplicationPause so OpenFacebookPage can tell whether the first link took the
	/// user out of the app.
	/// </summary>
	bool _didLeftApp;

	/// <summary>
	/// Landings in a row without a cut; any cut resets it to zero.
	/// </summary>
	public int ComboCounter = 0;
    /// <summary>
    /// Parent of every platform and best-score marker, so one SetActive call hides or shows them
    /// all.
    /// </summary>
    Transform _platformHolder;
    bool _isDead;

    private void Awake () {
		current = this;
		_rigidbody = GetComponent<Rigidbody> ();
		Application.targetFrameRate = 60;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		_score = 0;
		_platformCounter = 0;
		// Best score persists in PlayerPrefs under "BestScore" and defaults to 0.
		_bestScore = PlayerPrefs.GetInt ("BestScore", 0);

		//Add platform holder:
		_platformHolder = new GameObject ().transform;
		// Starting the target at the current x leaves LateUpdate idle until the first scoring
		// landing.
		_xPos = _rigidbody.position.x;

		//Add platforms:
		for (int i = 0; i < 10; i++) {
			GameObject _platform = Instantiate(PlatformPrefab);

			if (i == 0) {
				// The first platform has a fixed position at x 0.5 and a width of 2.
				_platform.transform.position = new Vector3 (0.5f, -12f, 0f);
				_platform.transform.localScale = new Vector3 (2f, 20f, 1f);
				_platform.transform.parent = _platformHolder;
			} else {
				// Placement depends on the platforms already added to the list, which works
				// because each one is added at the end of its iteration.
				_platform.transform.position = new Vector3 (GetNextPlatformPosition (), -12f, 0f);
				_platform.transform.localScale = new Vector3 (Random.Range (1.5f, GetPlatformMaxWidth()), 20f, 1f);

				if (i == 1) {
					// The random width just chosen is replaced by a fixed 2.5 for the second
					// platform.
					_platform.transform.localScale = new Vector3 (2.5f, 20f, 1f);
				}

				_platform.transform.parent = _platformHolder;

				// The marker goes on the platform whose index equals the best score, e.g. a best
				// of 4 marks the platform at i = 4.
				if (_bestScore == i) {
					AddBestScore (_platform.transform.position);
				}
			}

			// The loop leaves the counter at 10, the point after which GetPlatformMaxWidth starts
			// narrowing platforms.
			_platformCounter++;
			platforms.Add(_platform);
		}

        //Add splashes
        for (int i = 0; i < 10; i++) {
            // Splashes wait inactive; AddSplash fires all ten at once.
            GameObject _splash = Instantiate(SplashPrefab, transform.position, Quaternion.identity);
            _splash.SetActive(false);
            splashes.Add(_splash);
        }

        //Add shimmers:
		for (int i = 0; i < 40; i++) {
			GameObject _shimmer = Instantiate(ShimmerPrefab);
			_shimmer.SetActive (false);
			shimmers.Add(_shimmer);
		}
		StartCoroutine (AddShimmers());
	}
	
	void Start () {
        _isDead = false;

		if (!_isLoaded) {
			Loading.SetActive (true);
			StartCoroutine (_CheckLoaded ());
		} else {
			OnLoaded ();
		}
    }

	IEnumerator _CheckLoaded()
	{
        // When the ad rotator is already ready, OnLoaded runs at once; otherwise this polls every
        // frame and then waits one more second.
        if (!MyAdRotator.current.IsReady) {
            while (!MyAdRotator.current.IsReady) {
				yield return null;
			}

			//Wait to check shop:
			yield return new WaitForSeconds(1f);
		}

		OnLoaded ();

		yield return null;
	}

	void OnLoaded()
	{
		Loading.SetActive (false);
		Coins.text = SessionManager.current.Coins.ToString ();

		//Show shop button:
		if (CubeSelection.current != null) {
			// The shop button shows only on the first load; after any restart it is hidden.
			if (Restarts == 0) {
				CubeSelection.current.ShowShopButton ();
			} else {
				CubeSelection.current.HideShopButton ();
			}
		}

		//Show menu:
		if (Restarts == 0) {
			PlayButton.SetActive (true);
			EnableUIButtons (true);
		} else {
			PlayerObj.SetActive (true);
			EnableUIButtons (false);
		}
		Coins.gameObject.SetActive (true);
		CoinIcon.SetActive (true);

		_isLoaded = true;
	}

	/// <summary>
	/// Loops forever over the pool, placing each shimmer at y -7, 10 to 40.5 units ahead of the
	/// rigidbody and -5 to 15.5 in z. At one every 0.05 s, a full pass over 40 takes about 2 s.
	/// </summary>
	IEnumerator AddShimmers()
	{
		while (true) {
			for (int i = 0; i < shimmers.Count; i++) {
				shimmers[i].transform.position = new Vector3 (_rigidbody.position.x, -7f, 0f) + new Vector3 (Random.Range (10f, 40.5f), 0, Random.Range (-5f, 15.5f));
				shimmers [i].SetActive (true);
				yield return new WaitForSeconds (0.05f);
			}
			yield return null;
		}
	}

	void AddBestScore(Vector3 _position)
	{
		// The marker sits at a fixed height and depth and is parented to the holder so it hides
		// with the platforms.
		GameObject _bestScore = Instantiate (BestScorePrefab, new Vector3 (_position.x, -2.5f, -1.8f), Quaternion.identity);
		_bestScore.transform.parent = _platformHolder;
	}

	private void Update()
	{
		// Escape is handled in priority order: confirm panel, settings, shop, then cube selection.
		// While any of those panels is open, the early return skips all other input and platform
		// recycling for that frame.
		if (ConfirmPanel.activeSelf) {
			if (Input.GetKeyDown (KeyCode.Escape) && ConfirmCloseButton.activeSelf) {
				Leaderboards.current.CloseConfirm ();
			}

			return;
		}

		//Back Button Settings Action:
		if (SettingsPanel.activeSelf) {
			if (Input.GetKeyDown (KeyCode.Escape) && SettingsCloseButton.activeSelf) {
				CloseSettings();
			}

			return;
		}

		//Back Button Shop Action:
		if (Shop.activeSelf) {
			if (Input.GetKeyDown (KeyCode.Escape) && ShopCloseButton.activeSelf) {
				CubeSelection.current.CloseShop ();
			}

			return;
		}

		//Back Button Cube Selection Action:
		if (Input.GetKeyDown (KeyCode.Escape)) {
			// Escape leaves cube selection only while its coin-toss button or placeholder is
			// showing; otherwise it falls through to the quit check.
			if (CubeSelection.current.TossCoinButton.activeSelf || CubeSelection.current._placeholder.gameObject.activeSelf) {
				CubeSelection.current.OnReturnPressed ();
                return;
			}
		}

		if (!_isLoaded) {
			return;
		}

		//Back Button Game Over Action:
		if (Input.GetKeyDown (KeyCode.Escape)) {
			//Start game menu or game over menu:
			if (PlayButton.activeInHierarchy || TapToRestart.activeInHierarchy) {
				MyAdRotator.current.ShutDown ();
				Application.Quit ();
				return;
			}
		}

		//Start game:
		if (PlayButton.activeInHierarchy && Input.touchCount == 1) {
            Touch _touch = Input.GetTouch(0);

            if (!EventSystem.current.IsPointerOverGameObject(_touch.fingerId)) {
                if (_touch.phase == TouchPhase.Began) {
                    StartGame();
                }
            }
		}

        //Restart game:
        if (TapToRestart.activeInHierarchy && Input.touchCount == 1) {
            Touch _touch = Input.GetTouch(0);

            if (!EventSystem.current.IsPointerOverGameObject(_touch.fingerId)) {
                if (_touch.phase == TouchPhase.Began) {
                    RestartGame();
                }
            }
        }

		//Return if on shop:
		if (ReturnButton.activeInHierarchy) {
			return;
		}

		//Add new platforms:
		for (int i = 0; i < platforms.Count; i++) {
			// An inactive platform is moved past the rightmost one, given a width of at least 1.2
			// (lower than the 1.5 used in Awake), and reactivated together with its children.
			if (!platforms [i].activeSelf) {
				//Update position:
				platforms[i].transform.position = new Vector3 (GetNextPlatformPosition (), -12f, 0f);

				//Update scale:
				platforms[i].transform.localScale = new Vector3 (Random.Range (1.2f, GetPlatformMaxWidth()), 20f, 1f);
				platforms [i].transform.parent = _platformHolder;

				//Activate All Children:
				foreach (Transform item in platforms[i].transform) {
					item.gameObject.SetActive (true);
				}
				platforms[i].SetActive (true);

				// The counter acts as the platform's index over the whole run, which keeps the
				// marker rule the same as in Awake.
				if (_bestScore == _platformCounter) {
					AddBestScore (platforms [i].transform.position);
				}

				_platformCounter++;
			}
		}
	}

	private void LateUpdate()
	{
        if (!_isDead) {
            // Eases only to the right and stops after death. With deltaTime about 0.017 at 60 fps,
            // each frame closes about 3% of the remaining gap.
            if (_rigidbody.position.x < _xPos) {
                _rigidbody.position = Vector3.Lerp(_rigidbody.position, new Vector3(_xPos, _rigidbody.position.y, _rigidbody.position.z), Time.deltaTime * 2f);
            }
        }
	}
	public void MoveCamera(GameObject platform, bool _didCut)
	{
		// A platform scores only if it moves the target right, so landing on the same platform
		// again adds nothing. Example: _xPos 3 and a platform at 12 give 5 > 3, so the score rises
		// and _xPos becomes 5.
		if (_xPos < platform.transform.position.x - 7f) {
			
			_score++;
			Score.text = _score.ToString ();

			_xPos = platform.transform.position.x - 7f;

			lastPlatform = platform;

			//Play success or failure sound:
			if (GetScore () == (GetBestScore() + 1) && GetBestScore () > 0) {
				SoundManager.current.PlayBestScore ();
			} else if (GetScore () > 0) {
				if (_didCut) {
					SoundManager.current.PlayBadLand ();
				} else {
					SoundManager.current.PlayPerfectLand ();
				}
			}

			//Handle combo:
			if (_didCut) {
				ComboCounter = 0;
			} else {
				ComboCounter++;

				Player.current.AddHaloEffect ();
				AddCoin ();
			}
		}
	}

	public void GameOver()
	{
		// Session stats and the leaderboard receive the final score before the game-over sequence
		// starts.
		SessionManager.current.OnGameOver (_score);

		//Submit to leaderboard here:
		Leaderboards.current.SubmitLeaderBoardScore(_score);

        // After death LateUpdate stops easing, and CloseSettings and CloseCubeSelection restore
        // the restart prompt instead of PlayButton.
        _isDead = true;
		StartCoroutine (_GameOver ());
	}

	IEnumerator _GameOver()
	{
        // A new best is written to disk at once, and the marker goes on the last scoring platform
        // if there is one.
        if (_bestScore < _score) {
            _bestScore = _score;
            PlayerPrefs.SetInt("BestScore", _bestScore);
            PlayerPrefs.Save();

            if (lastPlatform != null) {
                AddBestScore(lastPlatform.transform.position);
                SoundManager.current.PlayBestScoreFlag();
            }

            BestScore.text = "NEW BEST " + _bestScore;
            BestScore.gameObject.SetActive(true);
        } else if (_bestScore > 0) {
            BestScore.text = "BEST " + _bestScore;
            BestScore.gameObject.SetActive(true);
        }

        //Show stuff:
        TapToRestart.SetActive(true);
		EnableUIButtons (true);

		//Show shop button:
		CubeSelection.current.ShowShopButton ();
        
        //Show cube notification:
        if (SessionManager.current.CanBuyCube()) {
            // The notification slides in from x -1000 at 100 per frame, reaching exactly 0 after
            // 10 frames. The interstitial waits until the slide finishes.
            RectTransform _t = NewCubeNotification.GetComponent<RectTransform>();
            Vector2 _pos = _t.anchoredPosition;
            _pos.x = -1000f;
            _t.anchoredPosition = _pos;

            NewCubeNotification.SetActive(true);
            while (_t.anchoredPosition.x < 0) {
                _pos.x += 100f;
                _t.anchoredPosition = _pos;
                yield return null;
            }
        }

        //Show ad:
        MyAdRotator.current.ShowInterstitials(false, true);

        //Wait until we can continue:
        while(TapToRestart.activeSelf || ReturnButton.activeSelf || PlayButton.activeSelf || CubeSelection.current.IsThrowingCoin
              || SettingsPanel.activeSelf || ConfirmPanel.activeSelf) {
			yield return null;
		}

		RestartGame ();

		yield return null;
	}

	public void StartGame()
	{
		PlayButton.SetActive (false);
		PlayerObj.SetActive (true);
		EnableUIButtons (false);
		CubeSelection.current.HideShopButton ();
	}

	public void RestartGame()
	{
        // Incrementing before the reload lets the next OnLoaded see a nonzero count and skip the
        // start menu.
        Restarts++;
		SceneManager.LoadScene ("Game");
	}

	public void AddCoin()
	{
		SessionManager.current.AddCoins (1);
		Coins.text = SessionManager.current.Coins.ToString ();
	}

	/// <summary>
	/// Scans every pooled platform, inactive ones included. Whenever a platform's centre beats the
	/// running value, that value becomes the platform's right edge, e.g. a centre of 10 and a width
	/// of 2 give 11. It returns 0 if no centre is above 0.
	/// </summary>
	public float GetLastPlatformXPosition()
	{
		float _lastXPos = 0f;
		for (int i = 0; i < platforms.Count; i++) {
			if (platforms [i].transform.position.x > _lastXPos) {
				_lastXPos = platforms [i].transform.position.x + (platforms [i].transform.localScale.x / 2f);
			}
		}
		return _lastXPos;
	}

	float GetNextPlatformPosition()
	{
		// The integer overload of Random.Range excludes its maximum, so the gap is 5, 6, 7 or 8.
		// With a last edge of 11, the next centre is 16 to 19.
		return GetLastPlatformXPosition () + Random.Range(5, 9);
	}

	public float GetPlatformMaxWidth()
	{
		// The width stays at 3.1 through ten platforms, then loses 0.05 for each platform beyond
		// ten and is floored at 2. Example: a counter of 20 gives 2.6, and 40 gives 1.6, clamped
		// to 2.
		float _maxWidth = 3.1f;
		if (_platformCounter > 10) {
			_maxWidth = 3.1f - ((_platformCounter - 10) / 20f);
		}
		_maxWidth = Mathf.Clamp (_maxWidth, 2f, 3.1f);
		return _maxWidth;
	}

	public void AddSplash(Vector3 _position)
	{
        SoundManager.current.PlaySplash();
        // Each pooled splash fires from one unit above the point. Velocities are zeroed first so
        // reused bodies drop their old motion, then each gets a sideways push from -200 to 199 and
        // an upward force of 1000.
        for (int i = 0; i < splashes.Count; i++) {
            splashes[i].SetActive(true);
            splashes[i].transform.position = _position + Vector3.up;

            Rigidbody _body = splashes[i].GetComponent<Rigidbody>();
            _body.velocity = Vector3.zero;
            _body.angularVelocity = Vector3.zero;
            _body.AddForce(Random.Range(-200, 200), 1000, Random.Range(-200, 200));
        }
	}

	public int GetScore()
	{
		return _score;
	}

	public int GetBestScore()
	{
		return _bestScore;
	}

	/// <summary>
	/// Opening settings hides both the start and restart prompts; CloseSettings restores whichever
	/// one _isDead calls for.
	/// </summary>
	public void ShowSettings()
	{
		SoundManager.current.PlayButtonTapSound ();
		SettingsPanel.SetActive (true);
		EnableUIButtons (false);

		OpenShopButton.SetActive (false);
		TapToRestart.SetActive (false);
		PlayButton.SetActive (false);
		NewCubeNotification.SetActive (false);
		SettingsStatus.text = string.Empty;
	}

	public void CloseSettings()
	{
		SoundManager.current.PlayButtonTapSound ();
		OpenShopButton.SetActive (true);
		EnableUIButtons (true);
		if (!_isDead) {
			PlayButton.SetActive (true);
		} else {
			TapToRestart.SetActive (true);
		}
		SettingsPanel.SetActive (false);
	}

	/// <summary>
	/// Disabling the menu buttons also shows the score, but enabling them does not hide it again.
	/// </summary>
	public void EnableUIButtons(bool enable)
	{
		LeaderboardsButton.SetActive (enable);
		SettingsButton.SetActive (enable);
		LikeButton.SetActive (enable);
		RateButton.SetActive (enable);
		RateButton.SetActive (enable);
		CubeSelectionButton.SetActive (enable);

		//Also show score:
		if (!enable) {
			Score.gameObject.SetActive (true);
		}
	}

	private void OnApplicationPause(bool inIsPause)
	{
		// Only the pause event sets the flag; resuming leaves it unchanged.
		if (inIsPause) {
			_didLeftApp = true;
		}
	}

	public void LikeFacebook()
	{
		StartCoroutine (OpenFacebookPage ());
	}

	/// <summary>
	/// Waits half a second after the tap sound, clears the flag and opens the app link. If the app
	/// has not paused a second later, it opens the page URL instead.
	/// </summary>
	IEnumerator OpenFacebookPage()
	{
		SoundManager.current.PlayButtonTapSound ();

		yield return new WaitForSeconds (0.5f);
		_didLeftApp = false;
		Application.OpenURL (GameSettings.Facebook_App_Link);

		yield return new WaitForSeconds (1f);
		if (!_didLeftApp) {
			Application.OpenURL (GameSettings.Facebook_Page_URL);
		}
		yield return null;
	}

	public void RateGame()
	{
		SoundManager.current.PlayButtonTapSound ();
		Application.OpenURL (GameSettings.GetRateURL ());
	}

	/// <summary>
	/// Hides the platforms, HUD and prompts while selection is shown. CloseCubeSelection restores
	/// the platforms, buttons, logo and the prompt that matches _isDead.
	/// </summary>
	public void OpenCubeSelection()
	{
		SoundManager.current.PlayButtonTapSound ();

		NewCubeNotification.SetActive (false);

		ReturnButton.SetActive (true);
		EnableUIButtons (false);
		PlayButton.SetActive (false);

		Score.gameObject.SetActive (false);
		TapToRestart.SetActive (false);
		BestScore.gameObject.SetActive (false);
		Logo.SetActive (false);
		_platformHolder.gameObject.SetActive (false);

		CubeSelection.current.ShowCubeSelection ();
	}

	public void CloseCubeSelection()
	{
		_platformHolder.gameObject.SetActive (true);
		EnableUIButtons (true);
		ReturnButton.SetActive (false);

		if (_isDead) {
			TapToRestart.SetActive (true);
		} else {
			PlayButton.SetActive (true);
		}

		Logo.SetActive (true);
	}

	/// <summary>
	/// Opens the selection screen and then goes straight to getting a cube.
	/// </summary>
	public void OnNewCubeNotificationClick()
	{
		OpenCubeSelection ();
		CubeSelection.current.OnGetCubePressed ();
	}

    public bool IsDead()
    {
        return _isDead;
    }
}
