/*
 * Offers a store purchase when the player lacks coins or gems for an action, then resumes that
 * action if the balance now covers it. HandleCoinPopup or HandleGemPopup stores the action's
 * object, component class name and method name, picks the smallest available pack that covers the
 * shortfall and opens a buy box. OnPopupSellRequestClicked buys the pack in lastProductId, and
 * OnPopupSellResultClicked compares the balance with lastPrice and invokes the stored method by
 * reflection. The calls must come in that order, since each reads fields the previous one set.
 */
using UnityEngine;
using System;
using System.Reflection;

public class PopupIAPManager : MonoBehaviour
{
    private string lastProductId = string.Empty;
    private int lastNeededCoin;
    private int lastNeededGem;
    private int lastPrice;
    private bool lastIsCoin = true;
    
    private GameObject targetObj;
    private string targetClass = string.Empty;
    private string targetMethod = string.Empty;

	private MessageBoxManager messageBoxManager;
			
	void Awake ()
	{			
        messageBoxManager = GetComponent<MessageBoxManager>();     
	}

    private void ShowCoinFailMessage()
    {        
        messageBoxManager.MoveIn(MessageBoxType.Info, LanguageHelper.GetSpendCoinsFailText(), LanguageHelper.GetMessageBoxOKText(), false, true, false);
    }

    private void ShowGemFailMessage()
    {
        messageBoxManager.MoveIn(MessageBoxType.Info, LanguageHelper.GetSpendGemsFailText(), LanguageHelper.GetMessageBoxOKText(), false, true, false);
    }

    public void HandleCoinPopup(int value, GameObject tObj, string tClass, string tMethod)
    {
        // The target is stored before the purchase-state check, so a refused attempt still
        // replaces any earlier target.
        targetObj = tObj;
        targetClass = tClass;
        targetMethod = tMethod;

        // Only one purchase may be in flight at a time.
        if (TPIAPManager.purchaseState != IAPPurchaseState.PurchaseAvailable)
        {
            ShowCoinFailMessage();
            return;
        }

        lastIsCoin = true;
        lastPrice = value;
        // The shortfall picks the pack: a price of 50000 with 35000 coins needs 15000, which the
        // 20000 pack covers. A shortfall of zero or less also lands in the first available tier.
        // An unavailable tier passes the request to the next larger one, and the largest pack is
        // offered for any shortfall above 700000.
        lastNeededCoin = value - Globals.playerStats.totalCoins;
        int sellSum = 0;
        string priceText;

        if (lastNeededCoin <= 20000 && TPIAPManager.coin1xIsAvailable)
        {
            lastProductId = "coin1x";
            sellSum = 20000;
            priceText = TPIAPManager.coin1xPrice;
        }
        else if (lastNeededCoin <= 60000 && TPIAPManager.coin2xIsAvailable)
        {
            lastProductId = "coin2x";
            sellSum = 60000;
            priceText = TPIAPManager.coin2xPrice;
        }
        else if (lastNeededCoin <= 250000 && TPIAPManager.coin3xIsAvailable)
        {
            lastProductId = "coin3x";
            sellSum = 250000;
            priceText = TPIAPManager.coin3xPrice;
        }
        else if (lastNeededCoin <= 700000 && TPIAPManager.coin4xIsAvailable)
        {
            lastProductId = "coin4x";
            sellSum = 700000;
            priceText = TPIAPManager.coin4xPrice;
        }
        else if (TPIAPManager.coin5xIsAvailable)
        {
            lastProductId = "coin5x";
            sellSum = 1800000;
            priceText = TPIAPManager.coin5xPrice;
        }
        else
        {
            ShowCoinFailMessage();
            return;
        }

        messageBoxManager.MoveIn(MessageBoxType.PopupIAPRequest, LanguageHelper.GetStoreSellCoinsMessageText(lastNeededCoin, sellSum, priceText), LanguageHelper.GetMessageBoxBuyText(), true, true, false);
    }

    public void HandleGemPopup(int value, GameObject tObj, string tClass, string tMethod)
    {        
        targetObj = tObj;
        targetClass = tClass;
        targetMethod = tMethod;

        if (TPIAPManager.purchaseState != IAPPurchaseState.PurchaseAvailable)
        {
            ShowGemFailMessage();
            return;
        }

        lastIsCoin = false;
        lastPrice = value;
        // Same tier scheme as coins: a price of 100 with 30 gems needs 70, which passes the 20 and
        // 60 packs and offers 250.
        lastNeededGem = value - Globals.playerStats.totalGems;
        int sellSum = 0;
        string priceText;
        
        if (lastNeededGem <= 20 && TPIAPManager.gem1xIsAvailable)
        {
            lastProductId = "gem1x";
            sellSum = 20;
            priceText = TPIAPManager.gem1xPrice;
        }
        else if (lastNeededGem <= 60 && TPIAPManager.gem2xIsAvailable)
        {
            lastProductId = "gem2x";
            sellSum = 60;
            priceText = TPIAPManager.gem2xPrice;
        }
        else if (lastNeededGem <= 250 && TPIAPManager.gem3xIsAvailable)
        {
            lastProductId = "gem3x";
            sellSum = 250;
            priceText = TPIAPManager.gem3xPrice;
        }
        else if (lastNeededGem <= 700 && TPIAPManager.gem4xIsAvailable)
        {
            lastProductId = "gem4x";
            sellSum = 700;
            priceText = TPIAPManager.gem4xPrice;
        }
        else if (TPIAPManager.gem5xIsAvailable)
        {
            lastProductId = "gem5x";
            sellSum = 1800;
            priceText = TPIAPManager.gem5xPrice;
        }
        else
        {
            ShowGemFailMessage();
            return;
        }

        messageBoxManager.MoveIn(MessageBoxType.PopupIAPRequest, LanguageHelper.GetStoreSellGemsMessageText(lastNeededGem, sellSum, priceText), LanguageHelper.GetMessageBoxBuyText(), true, true, false);
    }        
   
    public void OnPopupSellRequestClicked() 
	{	        
        // Turns the open box into a result box that cannot be closed and has both buttons hidden
        // while the purchase runs. The OK text is set now for when the result is shown.
        messageBoxManager.SetMessageBoxType(MessageBoxType.PopupIAPResult);
		messageBoxManager.SetCanBeClosed (false);
		messageBoxManager.SetMessage (LanguageHelper.GetPleaseWaitText());
        messageBoxManager.SetOKButtonActive(false);
        messageBoxManager.SetCloseButtonActive(false);
        messageBoxManager.SetOKButtonText(LanguageHelper.GetMessageBoxOKText());
        // Buys the product chosen by the most recent HandleCoinPopup or HandleGemPopup call.
        TPIAPManager.PurchaseConsumableProduct(lastProductId);
	}

    public void OnPopupSellResultClicked()
    {    
        bool purchaseSuccessed = false;
        // lastIsCoin, set by whichever handler ran last, picks the balance to compare.
        if (lastIsCoin)
        {
            // Success is judged by the balance after the purchase covering the price of the
            // action that opened the popup, not by the store result itself.
            if (Globals.playerStats.totalCoins >= lastPrice)
            {
                purchaseSuccessed = true;
            }
        }
        else if (Globals.playerStats.totalGems >= lastPrice)
        {
            purchaseSuccessed = true;
        }

        if (purchaseSuccessed && targetObj != null && !string.IsNullOrEmpty(targetClass) && !string.IsNullOrEmpty(targetMethod))
        {
            MenuGlobals.menuAnimationTimer = 5.0f;

            // The component is found by its class name, and the method is looked up on the type
            // that Type.GetType resolves from that name. GetMethod finds only public methods and
            // Invoke passes no arguments, so the target must be a public parameterless method.
            MonoBehaviour inst = targetObj.GetComponent(targetClass) as MonoBehaviour;            
            MethodInfo method = Type.GetType(targetClass).GetMethod(targetMethod);            
            method.Invoke(inst, null);
        }
    }
}
