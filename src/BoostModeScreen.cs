/*
 * Offers a timed boost through a rewarded ad, or a permanent boost through an in-app purchase, and
 * shows the result dialogs. Show resets the dialogs, works out from the last rewarded ad time
 * whether a boost is still active, and fills in the duration and price texts before base.Show. The
 * ad path goes from OnButton_ShowRewardedAd to OnAdResultRecieved. A finished ad activates the
 * booster and opens the confirmation dialog, any other result shows an error, and the game resumes
 * in every case. Purchase and restore go to IAPManager when it is initialized, or to a store error
 * popup when it is not.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class BoostModeScreen : UIScreen
{
    [Space(10)]
    [SerializeField]
    private GameObject WatchAdButton;
    [SerializeField]
    private GameObject BoostAlreadyActiveState;

    [SerializeField]
    private GameObject UnlockInfoParent;

    //Bool dialogs
    [SerializeField]
    private GameObject DialogsParent;
    [SerializeField]
    private GameObject BoostModeActivatedDialog;
    [SerializeField]
    private GameObject PurchaseCompletedDialog;

    [SerializeField]
    private GameObject RestorePurchasesButton;

    [SerializeField]
    private NGTextReplacer ActivationTimerTextReplacer;

    [SerializeField]
    private NGTextReplacer ActivatedTimeTextReplacer;

    [SerializeField]
    private NGTextReplacer PriceTextReplacer;


    /// <summary>
    /// Time when another rewarded ad may be shown, set in UpdateButtons. Until Show has run it
    /// holds the default DateTime, which is earlier than now.
    /// </summary>
    DateTime nextRewardTime;

    private void Awake()
    {
        ScreenType = Type.SubScreen;
        //最初は非表示に
        RestorePurchasesButton.SetActive(false);
    }

    public override void Show()
    {
        UnlockInfoParent.SetActive(true);
        HideAllDialogs();
        UpdateButtons();
        ActivationTimerTextReplacer.SetInsertValues(new string[] { GlobalSettings.BoosterDurationMinutes.ToString() });
        ActivatedTimeTextReplacer.SetInsertValues(new string[] { GlobalSettings.BoosterDurationMinutes.ToString() });

        //ここでストを初期化しておかないと、Awakeで初期化するとメニューに入った時点で呼ばれうことで　override前の価格表示になるため変更
        if (PersistentSingleton<IAPManager>.Instance.initialized)
        {
            // Entry 0 has the store price inserted; entry 1 is used while the store is not
            // initialized and gets no price value.
            PriceTextReplacer.SwitchEntry(0);
            PriceTextReplacer.SetInsertValues(new string[] { IAPManager.boostModePriceString });
        }
        else 
        {
            PriceTextReplacer.SwitchEntry(1);
        }

        base.Show();
    }
    protected override void OnShown()
    {
        base.OnShown();
    }

    void UpdateButtons()
    {
        // RewardTimer is in minutes. Example: RewardTimer 30 and a last ad at 12:00 give 12:30;
        // until then the active state shows and the ad button does nothing.
        nextRewardTime = PersistentSingleton<PlayerData>.Instance.LastRewardedAdTime.AddMinutes(GlobalSettings.RewardTimer);
        BoostAlreadyActiveState.SetActive(nextRewardTime >= DateTime.Now);

        //RestoreButton Display
        RestorePurchasesButton.SetActive(false);
    }

    public void OnButton_ShowRewardedAd()
    {
        if (nextRewardTime < DateTime.Now)
        {
            PersistentSingleton<UnityAdsManager>.Instance.ShowAdWhenReady(AdType.Boost, OnAdResultRecieved, 2f);
        }
    }

    private void OnAdResultRecieved(ShowResult result, AdType adType, PlacementState state)
    {
        if (result == ShowResult.Finished)
        {
            PersistentSingleton<GameManager>.Instance.ActivateBooster();
            ShowActivatedDialog();
            UnlockInfoParent.SetActive(false);
        }
        else
        {
            // Either branch shows the same processing error.
            if (state == PlacementState.NotAvailable || !Advertisement.isInitialized)
                ScreenManager.GetScreen<ProcessingScreen>().ShowError();
            else
                ScreenManager.GetScreen<ProcessingScreen>().ShowError();
        }

        // Recomputes the active state after every ad result, then resumes the game whether or not
        // the ad finished.
        UpdateButtons();
        PersistentSingleton<GameManager>.Instance.Resume();
    }

    #region IAP Button
    public void OnButton_UnlockNow()
    {
        if (PersistentSingleton<IAPManager>.Instance.initialized)
        {
            PersistentSingleton<IAPManager>.Instance.PurchasePermaBoost();
        }
        else
        {
            ShowStoreErrorDialog();
        }
    }

    public void OnButton_RestorePurchases()
    {
        if (PersistentSingleton<IAPManager>.Instance.initialized)
        {
            PersistentSingleton<IAPManager>.Instance.RestorePurchases();
        }
        else
        {
            ShowStoreErrorDialog();
        }
    }
    #endregion

    public override void Back()
    {
        Hide();
        base.Back();
    }

    private void HideAllDialogs()
    {
        DialogsParent.SetActive(false);
        BoostModeActivatedDialog.SetActive(false);
        PurchaseCompletedDialog.SetActive(false);
    }

    //Shows dialog on activating alert
    public void ShowActivatedDialog()
    {
        // Can be called while the screen is hidden, so it shows itself first; Show also hides all
        // dialogs before this one is opened.
        if (!IsVisible)
            Show();

        HideAllDialogs();
        DialogsParent.SetActive(true);
        BoostModeActivatedDialog.SetActive(true);
    }

    //Shows dialog on purchased complete
    public void ShowPurchaseCompletedDialog()
    {
        if (!IsVisible)
            Show();

        // Hiding the unlock info is what makes HideDialog later close the whole screen instead of
        // just the dialog layer.
        UnlockInfoParent.SetActive(false);

        HideAllDialogs();

        if (!IsVisible)
            Show();

        DialogsParent.SetActive(true);
        PurchaseCompletedDialog.SetActive(true);
    }

    //Shows dialog on purchase error
    public void ShowStoreErrorDialog()
    {
        HideAllDialogs();

        if (!IsVisible)
            Show();

        // The dialog layer stays hidden here; the error appears through PopupManager instead.
        PopupManager.Instance.ShowProcessingError();
    }

    public void HideDialog()
    {
        // Closes the whole screen once the permanent boost is owned or the unlock info was hidden
        // by an activation or purchase. Otherwise it only closes the dialog layer, so the offer
        // stays visible.
        if (PersistentSingleton<PlayerData>.Instance.PermanentBoostMode
            || !UnlockInfoParent.activeInHierarchy)
           Hide();
        else
            DialogsParent.SetActive(false);
    }


}
