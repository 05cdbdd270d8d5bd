using UnityEngine;
using UnityEngine.Purchasing;

public class IAPManager : PersistentSingleton<IAPManager>, IStoreListener
{
    // Unity IAP objects 
    private IStoreController controller;
    private IExtensionProvider extensions;

    [HideInInspector] public bool initialized = false;

    // Product codes
    private const string boostModeProductIDAndroid = "com.fenmedex.smdt.boostmode";
    private const string boostModeProductIDiOS = "SMDTGameUnlock";

    private string boostModeProductID;
    public static string boostModePriceString = "###";
    public override void Awake()
    {
        base.Awake();
        boostModeProductID =  boostModeProductIDAndroid;
        Debug.Log("Initializing UnityIAP");
        UnityPurchasing.Initialize(this, CreateBuilder());

    }

    private ConfigurationBuilder CreateBuilder()
    {
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct(boostModeProductID, ProductType.NonConsumable);

        return builder;
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {

        initialized = !GlobalSettings.SimulateNoConnection;
        this.controller = controller;
        this.extensions = extensions;

        boostModePriceString = controller.products.WithID(boostModeProductID).metadata.localizedPrice + " " + controller.products.WithID(boostModeProductID).metadata.isoCurrencyCode;


    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        initialized = false;
        Debug.LogError(error);
    }

    public void PurchaseProduct(string productID)
    {
        controller.InitiatePurchase(productID);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        ScreenManager.GetScreen<ProcessingScreen>().Hide();

#if !UNITY_EDITOR
        bool valid = true;

        var validator = new UnityEngine.Purchasing.Security.CrossPlatformValidator(UnityEngine.Purchasing.Security.GooglePlayTangle.Data(), UnityEngine.Purchasing.Security.AppleTangle.Data(), Application.identifier);
        try
        {
            // On Google Play, result has a single product ID.
            // On Apple stores, receipts contain multiple products.
            var result = validator.Validate(e.purchasedProduct.receipt);
            // For informational purposes, we list the receipt(s)
            Debug.Log("Receipt is valid. Contents:");
            foreach (UnityEngine.Purchasing.Security.IPurchaseReceipt productReceipt in result)

            {
                Debug.Log(productReceipt.productID);
                Debug.Log(productReceipt.purchaseDate);
                Debug.Log(productReceipt.transactionID);
            }

        }
        catch (UnityEngine.Purchasing.Security.IAPSecurityException)
        {
            Debug.Log("Invalid receipt, not unlocking content");
            valid = false;
        }

        if (valid)
        {
#endif
        if (e.purchasedProduct.definition.id == boostModeProductID)
        {
            PlayerData.Instance.ProcessPermanentBoostUnlock();
            ScreenManager.GetScreen<BoostModeScreen>().ShowPurchaseCompletedDialog();
            ScreenManager.GetScreen<MenuScreen>().BoostModeButton.SetActive(false);
        }
        else
        {
            PlayerData.Instance.ProcessTankRiderUnlock(e.purchasedProduct.definition.id);
            ScreenManager.GetScreen<CustomizationScreen>().RefreshList();

        }
        Debug.Log("Purchased product: " + e.purchasedProduct);
#if !UNITY_EDITOR
    }
        else
        {
            ScreenManager.GetScreen<BoostModeScreen>().ShowStoreErrorDialog();
        }
#endif

        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        if (i.definition.id == boostModeProductID)
        {
            ScreenManager.GetScreen<BoostModeScreen>().ShowStoreErrorDialog();
        }
        else
        {
            PopupManager.ShowDialog("Purchase Failure", "Something went wrong trying to purchase " + i.metadata.localizedTitle, null, null);
        }
    }

    public void RestorePurchases()
    {
        ScreenManager.GetScreen<ProcessingScreen>().ShowError();
    }

    public void PurchasePermaBoost()
    {
        ScreenManager.GetScreen<ProcessingScreen>().ShowProcessing();
        PurchaseProduct(boostModeProductID);
    }

}
