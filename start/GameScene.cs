/*
 * Builds the scene "Game" from code: Register hands the engine a builder, and Build makes the
 * prefabs under an inactive Prefabs root, the managers and ad networks, the sound manager, camera
 * rig, water, player and piece cubes and the UI, then fills the scripts' fields with these
 * objects. Make sets each object's tag, parent and active state, and Cube and Label build on it.
 * GameManager, CubeSelection and Leaderboards are added and wired last and share several UI
 * objects, such as the shop panel, the return button and the settings status text.
 */
using Elreno.Adrotator;
using UnityEngine;
using UnityEngine.UI;

// The scene "Game" built in code, as the engine would load it: every object, component, prefab and
// UI element the scripts reference, active or inactive as the scene starts them. Art and sounds
// are blank placeholders.
public static class GameScene
{
    /// <summary>
    /// Build turns each name into a blank texture of that name, in this order, as
    /// CubeSelection.textures, so these names are what show reports as worn.
    /// </summary>
    public static readonly string[] CubeNames =
        { "Choppy Block", "Watermelon", "Ice", "Wood", "Brick", "Gold", "Stone", "Lava", "Grass", "Candy" };

    // With adConfigUrl null, AdRotatorConfig.ConfigURL stays empty, as in the scene.
    public static void Register(string adConfigUrl)
    {
        // Build runs inside this lambda when the engine loads the scene, not now, and it captures
        // adConfigUrl.
        Engine.RegisterScene("Game", () => Build(adConfigUrl));
    }

    /// <summary>
    /// The tag is set on creation and SetActive comes after parenting; a child made active under an
    /// inactive parent such as Prefabs is active itself yet not active in the hierarchy.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, bool active = true, string tag = "Untagged")
    {
        var g = new GameObject(name) { tag = tag };
        if (parent != null) g.transform.parent = parent;
        g.SetActive(active);
        return g;
    }

    static Text Label(string name, Transform parent, string text, bool active = true)
    {
        Text label = Make(name, parent, active).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Makes a bare asset, such as a texture, clip or material, whose only content is its name.
    /// </summary>
    static T Named<T>(string name) where T : Object, new() => new T { name = name };

    // A cube of six faces that Sliceable cuts.
    static GameObject Cube(string name, Transform parent, bool active, string tag = "Untagged")
    {
        GameObject cube = Make(name, parent, active, tag);
        cube.AddComponent<BoxCollider>();
        var faces = new GameObject[6];
        string[] names = { "Front", "Back", "Top", "Bottom", "Left", "Right" };
        // Each face sits half a unit from the centre on its own axis, so the cube is one unit
        // wide; the faces go to the Sliceable fields of the same names, in the order of names.
        Vector3[] places = { new Vector3(0, 0, -.5f), new Vector3(0, 0, .5f), new Vector3(0, .5f, 0), new Vector3(0, -.5f, 0), new Vector3(-.5f, 0, 0), new Vector3(.5f, 0, 0) };
        for (int i = 0; i < 6; i++)
        {
            faces[i] = Make(names[i], cube.transform);
            faces[i].transform.localPosition = places[i];
            faces[i].AddComponent<MeshRenderer>();
        }
        Sliceable sliceable = cube.AddComponent<Sliceable>();
        sliceable.Front = faces[0]; sliceable.Back = faces[1]; sliceable.Top = faces[2];
        sliceable.Bottom = faces[3]; sliceable.Left = faces[4]; sliceable.Right = faces[5];
        return cube;
    }

    static void Build(string adConfigUrl)
    {
        var textures = new Texture[CubeNames.Length];
        for (int i = 0; i < textures.Length; i++) textures[i] = Named<Texture>(CubeNames[i]);

        // Prefabs: assets, never active in the scene themselves.
        Transform prefabs = Make("Prefabs", null, false).transform;
        // Platforms carry the tag Platform and a BoxCollider, which the raycast in Player.Land and
        // CommandRunner.Show look for; both read a platform's width from localScale.x.
        GameObject platformPrefab = Make("Platform", prefabs, true, "Platform");
        platformPrefab.AddComponent<BoxCollider>();
        Make("Top", platformPrefab.transform);
        GameObject splashPrefab = Make("Splash", prefabs, true, "Splash");
        splashPrefab.AddComponent<BoxCollider>().size = new Vector3(.3f, .3f, .3f);
        splashPrefab.AddComponent<Rigidbody>();
        GameObject coinPrefab = Make("BigCoin", prefabs);
        // BigCoin.Start takes the Rigidbody with GetComponent, so the coin prefab needs one on the
        // same object.
        coinPrefab.AddComponent<Rigidbody>();
        coinPrefab.AddComponent<BigCoin>();
        GameObject lockedCube = Make("LockedCube", prefabs);
        lockedCube.AddComponent<BoxCollider>();
        lockedCube.AddComponent<LockedCube>();
        // The unlocked cube is a full sliceable cube tagged UnlockedBox, scaled by LockedCube like
        // the locked one, which is only a collider.
        GameObject unlockedCube = Cube("UnlockedCube", prefabs, true, "UnlockedBox");
        unlockedCube.AddComponent<LockedCube>();

        // Kept across loads: the session, the shop and the ad rotator (the later copies remove themselves).
        Make("SessionManager").AddComponent<SessionManager>();
        Make("ShopManager").AddComponent<ShopManager>();
        GameObject rotator = Make("AdRotator");
        rotator.AddComponent<MyAdRotator>();
        AdRotatorConfig config = rotator.AddComponent<AdRotatorConfig>();
        config.ConfigURL = adConfigUrl ?? string.Empty;
        // ChartboostAds sits on an inactive child, so it is off until config.ChartboostObj is
        // activated; the other four networks share the rotator object with MyAdRotator.
        config.ChartboostObj = Make("Chartboost", rotator.transform, false);
        config.ChartboostObj.AddComponent<ChartboostAds>();
        rotator.AddComponent<Admob>();
        rotator.AddComponent<AmazonAds>();
        rotator.AddComponent<FacebookAds>();
        rotator.AddComponent<UnityAds>();

        GameObject sounds = Make("SoundManager");
        sounds.AddComponent<AudioSource>();
        // The AudioSource is added first because SoundManager.Awake fetches it with GetComponent.
        SoundManager soundManager = sounds.AddComponent<SoundManager>();
        soundManager.Tock = Named<AudioClip>("tock"); soundManager.ButtonTap = Named<AudioClip>("button tap");
        soundManager.CoinToss = Named<AudioClip>("coin toss"); soundManager.BestScore = Named<AudioClip>("best score");
        soundManager.BestScoreFlag = Named<AudioClip>("best score flag"); soundManager.BadLand = Named<AudioClip>("bad land");
        soundManager.PerfectLand = Named<AudioClip>("perfect land"); soundManager.Splash = Named<AudioClip>("splash");
        soundManager.Counter = Named<AudioClip>("counter");

        // The camera rig: it follows the cube; the spawner behind it hides the platforms passed.
        GameObject rig = Make("GameManager");
        // The rig's x of −6.5 plus the camera's local 11 puts the camera at world x 4.5 and z −20;
        // being kinematic, the rig is not moved by gravity or collisions.
        rig.transform.position = new Vector3(-6.5f, 0, 0);
        rig.AddComponent<Rigidbody>().isKinematic = true;
        GameObject cameraObject = Make("Main Camera", rig.transform, true, "MainCamera");
        cameraObject.transform.localPosition = new Vector3(11f, 0, -20f);
        Camera camera = cameraObject.AddComponent<Camera>();
        GameObject spawner = Make("Spawner", rig.transform);
        // The spawner's world x is −6.5 − 25.5 = −32, so its 50-wide trigger spans x −57 to −7,
        // all left of the camera's 4.5.
        spawner.transform.localPosition = new Vector3(-25.5f, 0, 0);
        BoxCollider spawnerBox = spawner.AddComponent<BoxCollider>();
        spawnerBox.isTrigger = true;
        spawnerBox.size = new Vector3(50f, 100f, 10f);
        spawner.AddComponent<Spawner>();

        GameObject water = Make("Water", null, true, "Water");
        // Centred at y −7.5 with height 1, the water spans y −8 to −7; it is a trigger 100000
        // wide, tagged Water, the tag Player.OnTriggerEnter checks.
        water.transform.position = new Vector3(0, -7.5f, 0);
        BoxCollider waterBox = water.AddComponent<BoxCollider>();
        waterBox.isTrigger = true;
        waterBox.size = new Vector3(100000f, 1f, 1000f);
        MeshRenderer sea = water.AddComponent<MeshRenderer>();
        water.AddComponent<Water>();

        // A one-unit cube centred at x 0.5, y −1.5 spans x 0 to 1; it starts inactive. Player is
        // added after the Sliceable from Cube, which Player.Awake fetches.
        GameObject player = Cube("Player", null, false);
        player.transform.position = new Vector3(0.5f, -1.5f, 0);
        Player playerScript = player.AddComponent<Player>();
        playerScript.Halo = Make("Halo", player.transform, false);
        // The piece waits inactive with a Rigidbody; Player.Cut activates it, resets and slices
        // it, places it over the cut-off part and zeroes its velocity.
        GameObject piece = Cube("Piece", null, false);
        piece.AddComponent<Rigidbody>();
        playerScript.Piece = piece.GetComponent<Sliceable>();

        GameObject unlockEffect = Make("CubeUnlockEffect", null, false);
        // x 4.5 is the camera's world x.
        unlockEffect.transform.position = new Vector3(4.5f, -1f, 0);

        // The UI.
        Transform canvas = Make("Canvas").transform;
        // Of the Canvas's direct children only Logo starts active. Children made inside panels are
        // active themselves but hidden while their panel is off.
        Text loading = Label("Loading", canvas, "LOADING", false);
        GameObject logo = Make("Logo", canvas);
        Text score = Label("Score", canvas, "0", false);
        Text bestScore = Label("BestScore", canvas, "", false);
        Text coins = Label("Coins", canvas, "0", false);
        GameObject coinIcon = Make("CoinIcon", canvas, false);
        Text tapToRestart = Label("TapToRestart", canvas, "TAP TO RESTART", false);
        GameObject playButton = Make("PlayButton", canvas, false);
        GameObject[] menu = new GameObject[5];
        string[] menuNames = { "LeaderboardsButton", "SettingsButton", "LikeButton", "RateButton", "CubeSelectionButton" };
        // The buttons of GameManager are taken from this array by index, so the order of menuNames
        // decides which object becomes which button.
        for (int i = 0; i < menu.Length; i++) menu[i] = Make(menuNames[i], canvas, false);
        GameObject openShopButton = Make("ShopButton", canvas, false);
        GameObject returnButton = Make("ReturnButton", canvas, false);
        GameObject notification = Make("NewCubeNotification", canvas, false);
        notification.AddComponent<RectTransform>();
        Label("Text", notification.transform, "NEW CUBE AVAILABLE");

        GameObject shop = Make("ShopPanel", canvas, false);
        Text shopStatus = Label("ShopStatus", shop.transform, "");
        foreach (string pack in new[] { "100", "500", "2000" }) Label("Buy" + pack, shop.transform, pack + " COINS");
        GameObject shopClose = Make("ShopCloseButton", shop.transform);

        GameObject settings = Make("SettingsPanel", canvas, false);
        Text settingsStatus = Label("SettingsStatus", settings.transform, "");
        GameObject saveButton = Make("SaveButton", settings.transform);
        GameObject loadButton = Make("LoadButton", settings.transform);
        GameObject settingsClose = Make("SettingsCloseButton", settings.transform);
        GameObject confirm = Make("ConfirmPanel", canvas, false);
        Text confirmStatus = Label("ConfirmStatus", confirm.transform, "");
        GameObject confirmLoad = Make("ConfirmLoadButton", confirm.transform);
        GameObject confirmClose = Make("ConfirmCloseButton", confirm.transform);

        GameObject cubePlay = Make("CubePlayButton", canvas, false);
        Text selectedName = Label("SelectedCubeName", canvas, "", false);
        GameObject getCube = Make("GetCubeButton", canvas, false);
        GameObject toss = Make("TossCoinButton", canvas, false);
        // The toss button holds its Image and its cost Text as children; the Image alone becomes
        // the one-element TossCoinButtonImages array.
        Image tossImage = Make("Image", toss.transform).AddComponent<Image>();
        Text tossCost = Label("Cost", toss.transform, "");
        Text newCubeName = Label("NewCubeName", canvas, "", false);
        GameObject newCubeText = Label("NewCubeText", canvas, "NEW CUBE", false).gameObject;
        GameObject newCubePlay = Make("NewCubePlayButton", canvas, false);
        GameObject newCubeShare = Make("NewCubeShareButton", canvas, false);

        // GameManager goes on the rig, the object that carries the camera and the spawner as
        // children.
        GameManager game = rig.AddComponent<GameManager>();
        game.PlatformPrefab = platformPrefab; game.SplashPrefab = splashPrefab;
        game.ShimmerPrefab = Make("Shimmer", prefabs); game.CoinPrefab = Make("Coin", prefabs);
        game.BestScorePrefab = Make("BestScoreFlag", prefabs);
        // The shop panel, its open button and returnButton go to both GameManager and
        // CubeSelection, and the Coins label also serves as CubeSelection's CoinCounter.
        game.Shop = shop; game.OpenShopButton = openShopButton; game.ShopCloseButton = shopClose;
        game.Loading = loading.gameObject; game.Score = score; game.BestScore = bestScore; game.Coins = coins;
        game.CoinIcon = coinIcon; game.TapToRestart = tapToRestart.gameObject; game.GrayOverlay = Make("GrayOverlay", canvas, false);
        game.PlayButton = playButton; game.CubeSelectionButton = menu[4]; game.ReturnButton = returnButton;
        game.PlayerObj = player; game.Logo = logo; game.LeaderboardsButton = menu[0]; game.SettingsButton = menu[1];
        game.LikeButton = menu[2]; game.RateButton = menu[3]; game.SettingsPanel = settings; game.ConfirmPanel = confirm;
        game.SettingsCloseButton = settingsClose; game.ConfirmCloseButton = confirmClose;
        game.SettingsStatus = settingsStatus; game.NewCubeNotification = notification;

        CubeSelection selection = Make("CubeSelection").AddComponent<CubeSelection>();
        selection.transform.position = new Vector3(-6.5f, 0, 0);
        selection.MainCamera = camera; selection.PlayButton = cubePlay; selection.GetCubeButton = getCube;
        selection.TossCoinButton = toss; selection.TossCoinButtonImages = new[] { tossImage }; selection.TossCoinCostText = tossCost;
        selection.ReturnButton = returnButton; selection.BigCoinPrefab = coinPrefab; selection.ShopPanel = shop;
        selection.OpenShopButton = openShopButton; selection.ShopStatus = shopStatus; selection.CoinCounter = coins;
        // The sea renderer and its two materials, Sea and Sea Toss, go to CubeSelection.
        selection.Water = sea; selection.SeaMaterials = new[] { Named<Material>("Sea"), Named<Material>("Sea Toss") };
        selection.textures = textures; selection.LockedCubePrefab = lockedCube; selection.UnlockedCubePrefab = unlockedCube;
        selection.CubeUnlockEffect = unlockEffect; selection.NewCubeName = newCubeName; selection.NewCubeText = newCubeText;
        selection.NewCubePlay = newCubePlay; selection.NewCubeShare = newCubeShare; selection.SelectedCubeName = selectedName;

        Leaderboards boards = Make("Leaderboards").AddComponent<Leaderboards>();
        // settingsStatus serves as both Leaderboards.StatusText and GameManager.SettingsStatus, so
        // both refer to one label; UIElements lists the five buttons of the settings and confirm
        // panels.
        boards.StatusText = settingsStatus; boards.SettingsPanel = settings; boards.ConfirmPanel = confirm;
        boards.ConfirmStatus = confirmStatus;
        boards.UIElements = new[] { saveButton, loadButton, settingsClose, confirmLoad, confirmClose };
    }
}
