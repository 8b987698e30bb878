/*
 * Sells two products through Unity IAP, a consumable pack of three magic hats and a non-consumable
 * ad removal, and applies each one when the store reports a purchase. Start begins asynchronous
 * initialization, and the store later calls OnInitialized, which fills the static controller and
 * extension provider that the buy, price and restore calls rely on. The buy methods log an
 * analytics event and ask the store to start a purchase. The outcome comes back through
 * ProcessPurchase or OnPurchaseFailed. Ad removal is saved in PlayerPrefs, and magic hats are
 * credited through MagicHatManager.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
public class Purchaser : MonoBehaviour, IStoreListener
{
	public static string kProductIDRemoveAds = "maketen.removeads";
	public static string kProductID3MagicHats = "maketen.3magichats";
	public static Purchaser instance;
	public bool didRestore;
	/// <summary>
	/// Static, so it outlives any one Purchaser: a later instance's Start finds it already set and
	/// skips a second initialization.
	/// </summary>
	private static IStoreController m_StoreController; // The Unity Purchasing system.
	private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
	private bool buyMagicHatSucceed = false;

	void Start()
    {
		if (m_StoreController == null)
		{
			InitializePurchasing();
		}
		// Keeps this object alive across scene loads so store callbacks still have a receiver;
		// instance points at the most recent Purchaser to run Start.
		DontDestroyOnLoad(this);
		instance = this;
	}

	public void InitializePurchasing()
	{
		Debug.Log("InitializePurchasing");
		if (IsInitialized())
		{
			return;
		}
		// The consumable type lets the hat pack be bought again, while the non-consumable type
		// makes ad removal a one-time purchase. Initialize returns at once and reports back later
		// through OnInitialized or OnInitializeFailed.
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		builder.AddProduct(kProductID3MagicHats, ProductType.Consumable);
		builder.AddProduct(kProductIDRemoveAds, ProductType.NonConsumable);
		UnityPurchasing.Initialize(this, builder);
	}


	private bool IsInitialized()
	{
		Debug.Log("IsInitialized");
		// Both references are set together only in OnInitialized, so if either is null,
		// initialization has not finished or has failed.
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	public ProductMetadata GetProductMetadata(string generalProductID)
    {
		// Returns null before initialization instead of throwing, so callers must check the
		// result.
		if (m_StoreController == null)
			return null;
		return m_StoreController.products.WithID(generalProductID).metadata;
    }

	public void SetPrice(Text text , string productID)
    {
		// There is no initialization check here, so this must only run after OnInitialized has
		// stored the controller.
		ProductMetadata ProductMetadata = m_StoreController.products.WithID(productID).metadata;
		text.text = ProductMetadata.localizedPriceString;
	}

	public void Buy3MagicHats()
	{
		Debug.Log("Buy3MagicHats");
        FirebaseLogEvent.CallFirebaseLogEvent("buy_magichat");
        BuyProductID(kProductID3MagicHats);
	}

	public void BuyRemoveAds()
	{
		Debug.Log("BuyRemoveAds");
		FirebaseLogEvent.CallFirebaseLogEvent("remove_ads");
		BuyProductID(kProductIDRemoveAds);
	}

	private void BuyProductID(string productId)
	{
		Debug.Log("BuyProductID");
		if (IsInitialized())
		{
			Product product = m_StoreController.products.WithID(productId);

			// A null product means the ID was never registered in InitializePurchasing;
			// availableToPurchase reflects what the store itself reports.
			if (product != null && product.availableToPurchase)
			{
				Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
				m_StoreController.InitiatePurchase(product);
			}
			else
			{
				Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
			}
		}
		else
		{
			Debug.Log("BuyProductID FAIL. Not initialized.");
		}
	}


	public void RestorePurchases()
	{
		Debug.Log("RestorePurchases");
		if (!IsInitialized())
		{
			Debug.Log("RestorePurchases FAIL. Not initialized.");
			return;
		}

		// Restoring is only done explicitly on Apple platforms; restored transactions arrive
		// through ProcessPurchase, so this callback only logs that the restore ran.
		if (Application.platform == RuntimePlatform.IPhonePlayer ||
			Application.platform == RuntimePlatform.OSXPlayer)
		{
			Debug.Log("RestorePurchases started ...");
			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
			apple.RestoreTransactions((result) =>
			{
				Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
			});
		}
		else
		{
			Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		Debug.Log("OnInitialized: PASS");
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;
	}


	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}
	public UnityEngine.Purchasing.PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		// Ordinal comparison matches the IDs exactly, with no culture rules. The hat pack clears
		// AdsManager's isOpenApp flag and then credits hats through CallAnimation.
		if (string.Equals(args.purchasedProduct.definition.id, kProductID3MagicHats, StringComparison.Ordinal))
		{
			Debug.Log(String.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			Debug.Log("Add quantity of magic hat");
            AdsManager.instance.isOpenApp = false;
            CallAnimation();
        }
		else if (string.Equals(args.purchasedProduct.definition.id, kProductIDRemoveAds, StringComparison.Ordinal))
		{
			Debug.Log(String.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            RemoveAds();
        }
		else
		{
			Debug.Log(String.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
		}

		// Return a flag indicating whether this product has completely been received, or if the application needs 
		// to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
		// saving purchased products to the cloud, and when that save is delayed. 
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		// A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
		// this reason with the user to guide their troubleshooting actions.
		Debug.Log(String.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
		// For the non-consumable, a duplicate transaction means the store already holds this
		// purchase, so ads are removed just as on success; every other failure only logs.
		if (failureReason == PurchaseFailureReason.DuplicateTransaction && string.Equals(product.definition.id, kProductIDRemoveAds, StringComparison.Ordinal))
		{
            RemoveAds();
        }
	}
    /// <summary>
    /// For each of the main-game and settings canvases that currently exists, this shows a gift
    /// popup worth 3 and credits and saves 3 hats; only the main-game path refreshes the on-screen
    /// hat counter.
    /// </summary>
    private void CallAnimation()
    {
        if (CanvasMainGame.instance)
        {
            GameObject prefabGift = Resources.Load<GameObject>("Prefab/Canvas/Gift/CanvasGift");
            CanvasGift giftScript = Instantiate(prefabGift, CanvasMainGame.instance.transform.parent.transform).GetComponent<CanvasGift>();
            int quantityMagichat = 3;
            giftScript.giftValue = quantityMagichat;
            MagicHatManager.instance.AddMagicHat(quantityMagichat);
            MagicHatManager.instance.SaveMagicHatInfo();
            CanvasMainGame.instance.SetTextQuantityMagicHat(MagicHatManager.instance.GetNumOfMagicHat());
        }
        if (CanvasSetting.instance)
        {
            GameObject prefabGift = Resources.Load<GameObject>("Prefab/Canvas/Gift/CanvasGift");
            CanvasGift giftScript = Instantiate(prefabGift, CanvasSetting.instance.transform.parent.transform).GetComponent<CanvasGift>();
            int quantityMagichat = 3;
            giftScript.giftValue = quantityMagichat;
            MagicHatManager.instance.AddMagicHat(quantityMagichat);
            MagicHatManager.instance.SaveMagicHatInfo();
        }
    }
	/// <summary>
	/// Runs both for a new purchase and for a duplicate-transaction failure. It records the state
	/// in didRestore and in PlayerPrefs under the same key with value 1, then hides the banner at
	/// once.
	/// </summary>
	private void RemoveAds()
	{
		Debug.Log("RemoveAds");
		didRestore = true;
		PlayerPrefs.SetInt("didRestore", 1);
		AdsManager.instance.HideBanner();
	}

	public void Update()
	{
	}

}
