/*
 * Runs the cube-choice screen: it builds a sideways carousel of one cube per entry in textures,
 * scrolls it by touch with glide and snap, and keeps the play button and name label in step with
 * whichever cube is enlarged. It also runs the coin-toss screen that unlocks a random locked cube,
 * and the coin shop with its animated counter. The placeholder's active state tells the methods
 * which screen is showing. Lock state and the current cube are kept in PlayerPrefs.
 * SessionManager, SoundManager and GameManager singletons supply coin balance, sounds and game
 * restarts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class CubeSelection : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so if more than one instance exists the last one to wake is the one other code
    /// reaches.
    /// </summary>
    public static CubeSelection current;
    public Camera MainCamera;
    private Transform _myTransform;
    public bool IsThrowingCoin;
    public GameObject PlayButton;
    public GameObject GetCubeButton;
    public GameObject TossCoinButton;
    public Image[] TossCoinButtonImages;
    public Text TossCoinCostText;
    public GameObject ReturnButton;
    public GameObject BigCoinPrefab;
    public GameObject ShopPanel;
    public GameObject OpenShopButton;
    public Text ShopStatus;

    public Text CoinCounter;

    public MeshRenderer Water;
    public Material[] SeaMaterials;

    public Texture[] textures;
    public GameObject LockedCubePrefab;
    public GameObject UnlockedCubePrefab;
    public GameObject CubeUnlockEffect;
    public Text NewCubeName;
    public GameObject NewCubeText;
    public GameObject NewCubePlay;
    public GameObject NewCubeShare;

    public Text SelectedCubeName;

    /// <summary>
    /// Parent of every carousel cube, created at scene root in Awake, so its local and world
    /// positions match. Its active state is what Update, OnSwipe and OnReturnPressed check to know
    /// the carousel is on screen.
    /// </summary>
    public Transform _placeholder;
    private GameObject _placeholderGameObject;
    private bool _allowDrag;
    private bool _isDragging;
    private bool _allowGlide;
    private bool _allowSnap;
    /// <summary>
    /// Per-frame x step used while gliding after a swipe. It is clamped to ±2.5 and decays by 5 per
    /// second toward zero.
    /// </summary>
    private float _glideForce;
    /// <summary>
    /// Last carousel slot, placeholder x divided by 4 and rounded, at which a tock sound played. It
    /// keeps the sound to one play per slot change.
    /// </summary>
    private float _lastTockPosition;
    private Vector3 _startDragPosition = Vector3.zero;
    private Vector3 _defaultCameraPosition = Vector3.zero;
    private Vector3 _lastCameraPosition = Vector3.zero;

    /// <summary>
    /// Carousel cubes in texture order. They are rebuilt by CreateSelection, and any earlier ones
    /// are destroyed first.
    /// </summary>
    List<Transform> cubes = new List<Transform>();

    /// <summary>
    /// Cube the play button will choose. It is set by OnSwipe to the enlarged unlocked cube, and by
    /// CreateSelection to the saved current cube.
    /// </summary>
    GameObject _activeBox;

    /// <summary>
    /// Name of the chosen texture, restored from and saved to PlayerPrefs under "CurrentCube".
    /// </summary>
    string CurrentCube = "Choppy Block";

    void Awake()
    {
        current = this;
        _defaultCameraPosition = MainCamera.transform.position;
        _myTransform = transform;
        _placeholderGameObject = new GameObject();
        _placeholderGameObject.name = "Cubes Placeholder";
        _placeholder = _placeholderGameObject.transform;
        _placeholderGameObject.SetActive(false);
        // The saved name falls back to the first texture. The loop below compares ignoring case,
        // but GetTexture later matches exactly.
        CurrentCube = PlayerPrefs.GetString("CurrentCube", textures[0].name);
        var _exists = false;
        for (int i = 0; i < textures.Length; ++i)
        {
            if (textures[i].name.ToLower() == CurrentCube.ToLower())
            {
                _exists = true;
            }
        }
        if (!_exists)
        {
            CurrentCube = textures[0].name;
        }
        //check duplicates
        var _names = new
            List<string>();
        for (int i = 0; i < textures.Length; ++i)
        {
            if (_names.Contains(textures[i].name))
            {
                Debug.Log("Warning: " + textures[i].name + " added twice " );
            }
            _names.Add(textures[i].name);
        }
    }

    void Update()
    {
        // With the carousel hidden, no touch, glide or snap runs, and OnSwipe is not called.
        if (!_placeholderGameObject.activeSelf)
        {
            return;
        }
        if (Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);
            //-Swipe detection
            if (touch.phase == TouchPhase.Began)
            {
                _isDragging = false;
                _allowDrag = true;
                _allowGlide = false;
                _allowSnap = false;
                // Each touch is projected at a fixed depth of -6.3, so the x difference between
                // two touch positions is a world-space distance.
                _startDragPosition = this.MainCamera.ScreenToWorldPoint( new Vector3( touch.position.x, touch.position.y, -6.3f ) );
            }
            else if (touch.phase == TouchPhase.Moved)
            {
                _allowSnap = false;
                _allowGlide = false;

                if (_allowDrag)
                {
                    Vector3 position = this.MainCamera.ScreenToWorldPoint( new Vector3( touch.position.x, touch.position.y, -6.3f ) );
                    var delta = (position.x - _startDragPosition.x);
                    if (Mathf.Abs(delta)>0.0f)
                    {
                        _isDragging = true;
                        _allowSnap = false;
                    }
                    // The finger's x movement is doubled and applied to the placeholder. The same
                    // doubled value, capped at ±2.5, becomes the glide speed. For example, a move
                    // of 0.5 shifts the cubes by 1.0 and sets a glide of 1.0, while a move of 2.0
                    // shifts by 4.0 but only glides at 2.5.
                    _glideForce = Mathf.Clamp(delta*2.0f, -2.5f, 2.5f);
                    _placeholder.transform.localPosition += new Vector3(delta, 0, 0) * 2.0f;
                    // Resetting the start point makes each Moved event apply only the movement
                    // since the last one.
                    _startDragPosition = position;
                }
            }
            else if (touch.phase == TouchPhase.Ended)
            {
                if (_isDragging && _placeholder.gameObject.activeSelf)
                {
                    _allowGlide = true;
                    _allowSnap = true;
                }
                else
                {
                    // A touch that ends without dragging is treated as a tap. It uses
                    // Input.mousePosition rather than the touch position. Hitting an active
                    // unlocked cube selects it at once, which restarts the game through
                    // SetCurrentCube.
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    RaycastHit hit;
                    if (Physics.Raycast(ray, out hit))
                    {
                        if (hit.collider.tag=="UnlockedBox" && hit.collider.gameObject.activeInHierarchy)
                        {
                            SetCurrentCube(hit.collider.gameObject.name);
                        }
                    }
                }
                _allowDrag = false;
                _isDragging = false;

            }
        }

        // Glide runs only while its speed stays above 0.5. When it drops to 0.5 or below, or glide
        // is stopped at a bound, control falls through to the snap branch on the next frames.
        if (Mathf.Abs(_glideForce) > 0.5f && _allowGlide)
        {
            if (_glideForce < 0)
            {
                // Negative speed rises by 5 per second. At 60 fps, a glide of -2.0 gains about
                // 0.083 a frame and reaches -0.5 after about 18 frames.
                _glideForce+= Time.deltaTime * 5.0f;
                if (_glideForce>0)
                {
                    _glideForce= 0.0f;
                }
                // The carousel may not move left past -(count-1)*4, where the last cube lines up.
                // A step that would cross it ends the glide without moving.
                if (_placeholder.transform.localPosition.x + _glideForce > -(textures.Length-1) * 4)
                {
                    _placeholder.transform.localPosition += new Vector3(_glideForce, 0, 0);
                }
                else
                {
                    _allowGlide = false;
                }

            }
            else
            {
                _glideForce-= Time.deltaTime * 5.0f;
                if (_glideForce < 0)
                {
                    _glideForce= 0.0f;
                }
                // The right-hand bound is x = 0, the first cube's slot.
                if (_placeholder.transform.localPosition.x + _glideForce < 0)
                {
                    _placeholder.transform.localPosition += new Vector3(_glideForce, 0, 0);
                }
                else
                {
                    _allowGlide = false;
                }
            }

        }
        else
            if (!_isDragging && _allowSnap)
        {
            var newPosition = _placeholder.transform.localPosition;
            // Rounds to the nearest multiple of 4 and adds 0.5, then clamps to the bounds. For
            // example, x = -9.3 gives round(-2.325) = -2, then -8 + 0.5 = -7.5. An x of -1 gives
            // 0.5, which is pulled back to 0.
            newPosition.x = (Mathf.Round(_placeholder.transform.localPosition.x / 4.0f) * 4) +0.5f;
                if (newPosition.x>0)
                {
                    newPosition.x = 0f;
                }
            newPosition.x = Mathf.Clamp(newPosition.x, (-(textures.Length-1) * 4f), 0f);
            // Moving a fraction 5·deltaTime of the remaining distance each frame eases the
            // carousel toward the slot rather than jumping.
            _placeholder.transform.localPosition = Vector3.Lerp(_placeholder.transform.localPosition, newPosition, Time.deltaTime * 5.0f);
        }

        OnSwipe();
    }

    /// <summary>
    /// Reads each cube's x scale and treats any cube above 1.6 as selected. If several pass, the
    /// last in list order wins.
    /// </summary>
    void OnSwipe()
    {
        if (!_placeholder.gameObject.activeInHierarchy)
        {
            return;
        }
        //check which cube is selected
        bool _foundSelected = false;
        for (int i = 0; i < cubes.Count; ++i)
        {

            var localScale = cubes[i].localScale.x;
            if (localScale>1.6f)
            {
                // Locked cubes never set the play button or _activeBox, but a locked cube above
                // the scale limit still plays the tock sound below.
                if (cubes[i].tag == "UnlockedBox")
                {
                    if (!PlayButton.activeSelf)
                    {
                        PlayButton.SetActive(true);
                        SelectedCubeName.gameObject.SetActive(true);
                    }
                    if (SelectedCubeName.text != cubes[i].name.ToUpper())
                    {
                        SelectedCubeName.text = cubes[i].name.ToUpper();
                    }
                    _activeBox = cubes[i].gameObject;
                    _foundSelected = true;
                }
                // Uses the placeholder's world x, rounded to a 4-unit slot. A sound plays only
                // when the slot number changes.
                if (_lastTockPosition!= Mathf.Round(_placeholder.transform.position.x/4.0f))
                {
                    _lastTockPosition = Mathf.Round(_placeholder.transform.position.x/4.0f);
                    SoundManager.current.PlayTockSound();
                }
            }
        }
        // The button and label are hidden only when no unlocked cube is enlarged.
        if (!_foundSelected)
        {
            if (PlayButton.activeSelf)
            {
                PlayButton.SetActive(false);
                SelectedCubeName.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Rebuilds the carousel from scratch so that cubes unlocked since the last build show as
    /// unlocked.
    /// </summary>
    private void CreateSelection()
    {
        _allowDrag=false;
        for (int i=0; i<cubes.Count; ++i)
        {
            Destroy(cubes[i].gameObject);
        }
        var newPos = _placeholder.transform.position;
        // Adds the controller's x + 7 to the placeholder's current x rather than setting it, so
        // the shift stacks on each call. The loop below resets the position when the current cube
        // is found.
        newPos.x += _myTransform.position.x + 7;
        _placeholder.position = newPos;
        cubes = new List<Transform>();
        for (int i=0; i<textures.Length;++i)
        {
            if (IsCubeLocked(textures[i].name))
            {
                // Cubes sit at local x = 4, 8, 12… (4 + i*4). Locked cubes get no texture.
                var _lockedCube = Instantiate(LockedCubePrefab, new Vector3(4 + i * 4, 0, 0), Quaternion.identity);
                _lockedCube.transform.parent = _placeholder;
                _lockedCube.transform.localPosition = new Vector3(4 + i * 4, 0, 0);
                _lockedCube.name = textures[i].name;
               cubes.Add( _lockedCube.transform);
            }
            else
            {
                var _unlockedCube = Instantiate(UnlockedCubePrefab, new Vector3(4 + i*4, 0, 0), Quaternion.identity);
                _unlockedCube.GetComponent<Sliceable>().SetTexture(textures[i]);
                _unlockedCube.transform.parent = _placeholder;
                _unlockedCube.transform.localPosition = new Vector3(4 + i * 4, 0, 0);
                _unlockedCube.name = textures[i].name;
                cubes.Add(_unlockedCube.transform);
                if (textures[i].name==CurrentCube)
                {
                    // Placing the placeholder at controller x + 7 - i*4 puts the current cube at
                    // controller x + 11, whatever its index. For example, i = 2 gives placeholder
                    // x + 7 - 8, and the cube's 4 + 8 brings it to + 11.
                    _placeholder.transform.position = new Vector3(_myTransform.position.x + 7 - i * 4, 0, 0);
                    _activeBox = _unlockedCube;
                }
            }
        }
        OnSwipe();
        // The button and label are forced on for the saved cube even if OnSwipe just hid them
        // because no cube is enlarged yet.
        PlayButton.SetActive(true);
        SelectedCubeName.text = CurrentCube.ToUpper();
        SelectedCubeName.gameObject.SetActive(true);
    }

    public void ShowCubeSelection()
    {
        OpenShopButton.SetActive(false);
        // Remembers the game camera position so OnReturnPressed can put it back after the carousel
        // closes.
        _lastCameraPosition = MainCamera.transform.position;
        MainCamera.transform.position = _defaultCameraPosition;
        CreateSelection();
        GetCubeButton.SetActive(true);
        if (AllCubesUnlocked())
        {
            GetCubeButton.SetActive(false);
        }
        _placeholder.gameObject.SetActive(true);

        OnSwipe();
        PlayButton.SetActive(true);
        SelectedCubeName.text = CurrentCube.ToUpper();
        SelectedCubeName.gameObject.SetActive(true);
    }
    public void ShowShopButton()
    {
        OpenShopButton.SetActive(true);
    }
    public void HideShopButton()
    {
        OpenShopButton.SetActive(false);
    }
    public void HideCubeSelection()
    {
        ShowShopButton();
        _placeholder.gameObject.SetActive(false);
        PlayButton.SetActive(false);
        SelectedCubeName.gameObject.SetActive(false);
        GetCubeButton.SetActive(false);
    }

    /// <summary>
    /// Any change of cube restarts the game. While the shop panel is open the call does nothing, so
    /// taps behind the panel cannot start a game.
    /// </summary>
    public void SetCurrentCube(string name)
    {
        if (ShopPanel.activeSelf)
        {
            return;
        }
        if (_newCubeObj!=null)
        {
            Destroy(_newCubeObj);
        }

        CurrentCube = name;
        SoundManager.current.PlayButtonTapSound();
        PlayerPrefs.SetString("CurrentCube", name);
        PlayerPrefs.Save();
        GameManager.current.RestartGame();
    }

    public Texture GetCurrentTexture()
    {
        return GetTexture(CurrentCube);
    }

    /// <summary>
    /// Exact, case-sensitive match. An unknown name yields the first texture.
    /// </summary>
    public Texture GetTexture(string name)
    {
        for (int i = 0; i < textures.Length; ++i)
        {
            if (textures[i].name == name)
            {
                return textures[i];
            }
        }
        return textures[0];
    }

    public void LockAllCubes()
    {
        // Starts at index 2 and also skips the two always-free names, so the first two entries are
        // never written.
        for (int i = 2; i < textures.Length; ++i)
        {
            var _txName = textures[i].name;
            if (_txName!="Choppy Block" && _txName!="Watermelon")
            {
                PlayerPrefs.SetString("cube-" + _txName + "-unlocked", "no");
            }
        }
    }

    /// <summary>
    /// The two named cubes are always free. Any other cube counts as unlocked only when its key
    /// holds exactly "yes", so a missing key means locked.
    /// </summary>
    public bool IsCubeLocked(string _name)
    {
        if (_name=="Choppy Block" || _name=="Watermelon")
        {
            return false;
        }
        if (PlayerPrefs.GetString("cube-" + _name + "-unlocked", "no")=="yes")
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Unlocking also makes the cube current and saves at once, so the new cube persists even if
    /// the session ends during the reveal.
    /// </summary>
    public void UnlockTexture(string _name)
    {
        CurrentCube = _name;
        PlayerPrefs.SetString("CurrentCube", CurrentCube);
        PlayerPrefs.SetString("cube-" + _name + "-unlocked", "yes");
        PlayerPrefs.Save();
    }
   
    public void OnPlayPressed()
    {
        if (_activeBox != null)
        {
            SoundManager.current.PlayButtonTapSound();
            SetCurrentCube(_activeBox.name);
        }
    }

    /// <summary>
    /// Switches from the carousel to the toss screen: the carousel hides, the sea material switches
    /// to index 1, and the toss button shows only while some cube is still locked.
    /// </summary>
    public void OnGetCubePressed()
    {
        CheckCoins();
        SoundManager.current.PlayButtonTapSound();
        ShowShopButton();
        TossCoinCostText.text = SessionManager.current.CubeCost+" X";
        _placeholder.gameObject.SetActive(false);
        PlayButton.SetActive(false);
        SelectedCubeName.gameObject.SetActive(false);
        GetCubeButton.SetActive(false);
        TossCoinButton.SetActive(true);
        if (AllCubesUnlocked())
        {
            TossCoinButton.SetActive(false);
        }
        Water.material = SeaMaterials[1];
        // Clearing the texture makes OnNewCubePlayClick ignore presses until a new cube is
        // revealed.
        _newCubeTexture=null;
        if (_newCubeObj!=null)
        {
            Destroy(_newCubeObj);
        }
    }

    public void OnReturnPressed()
    {
        if (ShopPanel.activeSelf)
        {
            return;
        }
        if (_newCubeObj!=null)
        {
            Destroy(_newCubeObj);
        }
        SoundManager.current.PlayButtonTapSound();
        NewCubeText.SetActive(false);
        NewCubeName.gameObject.SetActive(false);
        NewCubePlay.SetActive(false);
        NewCubeShare.SetActive(false);
        OpenShopButton.SetActive(false);
        // Return works in two steps. From the carousel it closes selection and restores the saved
        // camera. From the toss screen it goes back to the carousel, restoring sea material 0 and
        // rebuilding the cubes so new unlocks appear.
        if (_placeholder.gameObject.activeSelf)
        {
            GameManager.current.CloseCubeSelection();
            HideCubeSelection();
            TossCoinButton.SetActive(false);
            MainCamera.transform.position = _lastCameraPosition;
        }
        else
        {
            Water.material = SeaMaterials[0];
            GetCubeButton.SetActive(true);
            CreateSelection();
            TossCoinButton.SetActive(false);
            _placeholder.gameObject.SetActive(true);
            OnSwipe();
        }
    }


    public void OnTossCoinPressed()
    {
        if (ShopPanel.activeSelf)
        {
            return;
        }
        // Without enough coins the press is ignored. CheckCoins already dims the button in that
        // case.
        if (!SessionManager.current.CanBuyCube())
        {
            return;
        }
        SoundManager.current.PlayCoinTossSound();
        SessionManager.current.OnCubePurchase();
        CoinCounter.text = SessionManager.current.Coins.ToString();
        CheckCoins();
        if (_newCubeObj)
        {
            Destroy(_newCubeObj);
        }
        IsThrowingCoin = true;
        // Return, toss and result controls stay hidden, and IsThrowingCoin stays true, until
        // _UnlockCube runs and restores them.
        OpenShopButton.SetActive(false);
        ReturnButton.SetActive(false);
        TossCoinButton.SetActive(false);
        NewCubeShare.SetActive(false);
        NewCubePlay.SetActive(false);
        NewCubeText.SetActive(false);
        NewCubeName.gameObject.SetActive(false);
        // The coin spawns at controller x + 9.7, that is 2.7 past the carousel's x + 7 origin, and
        // 5 units below.
        Instantiate(BigCoinPrefab, new Vector3(2.7f+ (_myTransform.position.x+7), -5.0f, 0.0f), Quaternion.identity);

    }

    /// <summary>
    /// Starts the reveal coroutine. The position argument is not read.
    /// </summary>
    public void UnlockCube(Vector3 _pos)
    {
        StartCoroutine(_UnlockCube());
    }

    IEnumerator _UnlockCube()
    {
        yield return new WaitForSeconds(0.1f);
        CubeUnlockEffect.SetActive(true);
        SoundManager.current.PlayBestScore();
        // GetRandomLockedCube picks from locked cubes; if every cube were unlocked the list would
        // be empty and the indexing would throw, so this relies on the toss button being hidden
        // once all are unlocked.
        _newCubeTexture = GetRandomLockedCube();
        UnlockTexture(_newCubeTexture.name);
        // The revealed cube is a copy of the unlocked prefab with its LockedCube component
        // disabled. It is parented to the main camera at local (0, 1, 10) and doubled in size, so
        // it stays in view.
        _newCubeObj = Instantiate(UnlockedCubePrefab, CubeUnlockEffect.transform.position+new Vector3(0, 1.0f, 0), Quaternion.identity);
        _newCubeObj.GetComponent<LockedCube>().enabled = false;
        _newCubeObj.GetComponent<Sliceable>().SetTexture(_newCubeTexture);
        _newCubeObj.transform.parent = Camera.main.transform;
        _newCubeObj.transform.localPosition = new Vector3(0, 1.0f, 10.0f);
        _newCubeObj.transform.localScale = new Vector3(2, 2, 2);
        _newCubeObj.name = _newCubeTexture.name;
        NewCubeName.text = _newCubeTexture.name.ToUpper();
        NewCubeName.gameObject.SetActive(true);
        NewCubeText.SetActive(true);
        NewCubePlay.SetActive(true);
        ShowShopButton();
        ReturnButton.SetActive(true);
        // The toss button comes back only if a locked cube remains. NewCubeShare is not shown
        // again here.
        TossCoinButton.SetActive(true);
        if (AllCubesUnlocked())
        {
            TossCoinButton.SetActive(false);
        }
        IsThrowingCoin = false;
        CheckCoins();
        yield return null;
    }

    /// <summary>
    /// Sets the toss button images and cost text to half alpha when SessionManager says a cube
    /// cannot be bought, and to full alpha otherwise. RGB values are kept.
    /// </summary>
    private void CheckCoins()
    {
        if (!SessionManager.current.CanBuyCube())
        {
            for (int i = 0; i < TossCoinButtonImages.Length; ++i)
            {
                var tmpColor = TossCoinButtonImages[i].color;
                tmpColor.a = 0.5f;
                TossCoinButtonImages[i].color = tmpColor;
            }
            var tmpColor2 = TossCoinCostText.color;
            tmpColor2.a = 0.5f;
            TossCoinCostText.color = tmpColor2;

        }
        else
        {
            for (int i = 0; i < TossCoinButtonImages.Length; ++i)
            {
                var tmpColor = TossCoinButtonImages[i].color;
                tmpColor.a = 1f;
                TossCoinButtonImages[i].color = tmpColor;
            }
            var tmpColor2 = TossCoinCostText.color;
            tmpColor2.a = 1f;
            TossCoinCostText.color = tmpColor2;
        }
    }
    public void OnNewCubePlayClick()
    {
        if (_newCubeTexture != null)
        {
            SoundManager.current.PlayButtonTapSound();
            SetCurrentCube(_newCubeTexture.name);
        }
    }

    public bool AllCubesUnlocked()
    {
        for (int i = 0; i < textures.Length; ++i)
        {
            if (IsCubeLocked(textures[i].name))
            {
                return false;
            }
        }
        return true;
    }

    public Texture GetRandomLockedCube()
    {
        List<Texture> _locked = new List<Texture>();
        for (int i = 0; i < textures.Length; ++i)
        {
            if (IsCubeLocked(textures[i].name))
            {
                _locked.Add(textures[i]);
            }
        }
        // Random.Range with integers excludes the upper bound, so every index in the list can be
        // picked.
        return _locked[Random.Range(0, _locked.Count)];
    }

    public int GetUnlockedCubesCount()
    {
        int _cnt = 0;
        for (int i = 0; i < textures.Length; ++i)
        {
            if (!IsCubeLocked(textures[i].name))
            {
                ++_cnt;
            }
        }
        return _cnt;
    }

    GameObject _newCubeObj;
    Texture _newCubeTexture;

    #region Shop Panel

    public void OpenShop()
    {
        SoundManager.current.PlayButtonTapSound();
        OpenShopButton.SetActive(false);
        ShopPanel.SetActive(true);
    }

    public void CloseShop()
    {
        SoundManager.current.PlayButtonTapSound();
        OpenShopButton.SetActive(true);
        ShopPanel.SetActive(false);
    }

    /// <summary>
    /// The store product id is built from the coin count, so only counts matching a configured
    /// product can succeed.
    /// </summary>
    public void BuyCoins(int count)
    {
        ShopStatus.text = "Please Wait...";
        ShopManager.current.Purchase("com.elreno.choppyblocks." + count + "coins");
    }

    public void OnPurchaseSucceed(int count)
    {
        ShopStatus.text = string.Empty;
        // A successful coin purchase also turns off ads, before coins are credited and the counter
        // animates.
        Elreno.Adrotator.MyAdRotator.current.RemoveAds();
        SessionManager.current.OnCoinsPurchase(count);
        StartCoroutine(_onPurchaseSucceed(count));
        CloseShop();
    }
    /// <summary>
    /// Counts the display up from the balance read at the start, one step per frame. The step is
    /// 10, or 20 for 50 coins and 50 for 2000 coins. For example, 50 coins give 50/20 = 2 frames
    /// showing +20 and +40, and 2000 coins give 40 frames. Integer division drops any remainder.
    /// </summary>
    IEnumerator _onPurchaseSucceed(int count)
    {
        SoundManager.current.PlayCounterSound();
        int cnt = SessionManager.current.Coins;
        int step = 10;
        if (count == 50) { step = 20; }
        if (count == 2000) { step = 50; }
        for (int i = 0; i < Mathf.FloorToInt(count / step); ++i)
        {
            cnt += step;
            CoinCounter.text = cnt.ToString();
            yield return null;
        }

        // After the animation the real balance overwrites the shown figure, so any rounding in the
        // count-up is corrected.
        SessionManager.current.AddCoins(count);
        CoinCounter.text = SessionManager.current.Coins.ToString();
        CheckCoins();
        SoundManager.current.StopCounterSound();
        yield return null;
    }

    public void RefreshCoinsCount()
    {
        CoinCounter.text = SessionManager.current.Coins.ToString();
    }

    public void OnPurchaseFailed()
    {
        ShopStatus.text = "Purchase Failed!";
    }
    #endregion
}
