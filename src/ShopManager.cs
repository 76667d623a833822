using UnityEngine;
using UnityEngine.Purchasing;

// Implementing IStoreListener enables this class to receive messages from Unity Purchasing.
public class ShopManager : MonoBehaviour, IStoreListener {
    public static ShopManager current = current;
    IStoreController m_Controller;

    bool _isInit;
    public bool PurchaseInProgress;
    public bool _isShopReady;
    public bool _isLoaded;

	private void Awake()
	{
        if (current == null) {
            current = this;
            DontDestroyOnLoad(this);
        } else {
            Destroy(gameObject);
        }
	}

	/// <summary>
	/// Idempotent: purchasing is set up only once per app run.
	/// </summary>
	public void Init()
	{
        if (_isInit)
            return;

        var module = StandardPurchasingModule.Instance();
        // The ConfigurationBuilder appropriately sets the store on which this is running.
        // This allows customization here.
        var builder = ConfigurationBuilder.Instance(module);
		builder.Configure<IGooglePlayConfiguration> ().SetPublicKey (GameSettings.Google_Public_Key);

		// Add products
		builder.AddProduct("com.elreno.choppyblocks.100coins", ProductType.Consumable);
        builder.AddProduct("com.elreno.choppyblocks.500coins", ProductType.Consumable);
        builder.AddProduct("com.elreno.choppyblocks.2000coins", ProductType.Consumable);

        // Writes the Amazon sandbox product file for local testing.
        builder.Configure<IAmazonConfiguration>().WriteSandboxJSON(builder.products);

        UnityPurchasing.Initialize(this, builder);
        _isInit = true;
    }

	public void Purchase(string product)
	{
        //Return if already waiting on a purchase:
        if (PurchaseInProgress)
            return;

        PurchaseInProgress = true;
		StartCoroutine(_Purchase(product));
	}

    System.Collections.IEnumerator _Purchase(string product)
    {
        //Init shopper:
        if (!_isInit)
        {
            Init();
        }

        //Wait until initialized:
        while (!_isShopReady)
        {
            yield return null;
        }

        m_Controller.InitiatePurchase(product);
    }


    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        var apple = extensions.GetExtension<IAppleExtensions>();

        // Store controller and extensions
        this.m_Controller = controller;

        // On iOS, we can handle "deferred purchases" (ex: when a child requests permission) separately. 
        apple.RegisterPurchaseDeferredListener(this.OnDeferred);

        //Shopper initialized:
        _isShopReady = true;
        _isLoaded = true;
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        //Purchase is no longer in progress:
        PurchaseInProgress = false;

        // An unknown product ID passes 0 coins on.
        int coins = 0;

        //Get coins value:
        if (e.purchasedProduct.definition.id == "com.elreno.choppyblocks.100coins") {
            coins = 100;
        } else if (e.purchasedProduct.definition.id == "com.elreno.choppyblocks.500coins") {
            coins = 500;
        } else if (e.purchasedProduct.definition.id == "com.elreno.choppyblocks.2000coins") {
            coins = 2000;
        }

        //Inform cube selection:
        CubeSelection.current.OnPurchaseSucceed(coins);

        // Complete marks the consumable as delivered, so the store does not deliver it again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
    {
        CubeSelection.current.OnPurchaseFailed ();

        //Purchase is no longer in progress:
        PurchaseInProgress = false;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Billing failed to initialize!");
        switch (error)
        {
            case InitializationFailureReason.AppNotKnown:
                Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
                break;
            case InitializationFailureReason.PurchasingUnavailable:
                // Ask the user if billing is disabled in device settings.
                Debug.Log("Billing disabled!");
                break;
            case InitializationFailureReason.NoProductsAvailable:
                // Developer configuration error; check product metadata.
                Debug.Log("No products available for purchase!");
                break;
        }

        // Set on failure too, so anything waiting on _isLoaded can continue.
        _isLoaded = true;
    }

    void OnTransactionsRestored(bool success)
    {
        Debug.Log("Transactions restored.");
    }

    void OnDeferred(Product item)
    {
        Debug.Log("Purchase deferred: " + item.definition.id);
    }
}
