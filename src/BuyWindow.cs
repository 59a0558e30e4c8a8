/*
 * Runs a real-money purchase for the item a BuyButton loaded into it. BuyStart initializes
 * billing, BuySuccess1 then requests the product by itemId, and BuySuccess2 stores the order and
 * product ids before running the success, close and special callback lists in that order.
 * BuyFailure closes the window and runs only the close callbacks. The success callbacks call
 * SendPurchaseData, which reads the stored ids, so those ids must be set first.
 */
using ObveZa.Android.Billing;
using ObveZa.MonoBehaviour.WWW.Json;
using Prime31;
using System.Collections.Generic;
using UnityEngine;

public class BuyWindow : MonoBehaviour {
	private const string publicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
	private const string text2Jp = "購入しますか？";
	private const string text2En = "Do you want to buy this?";
	
	public string itemId;
	
	public UILabel title;
	public string titleJp;
	public string titleEn;
	public UISprite itemSprite;
	
	public UILabel text;
	public string textJp;
	public string textEn;
	public UILabel text2;
	
	public List<CallMethod> buySccessMethodList;
	public List<CallMethod> buyCloseMethodList;
	public List<CallMethod> buySpecialMethodList;

	public MessageWindow window;
	
	/// <summary>
	/// Holds the most recently started report; each SendPurchaseData call replaces it.
	/// </summary>
	public JsonOperation purchaseOperation;
	/// <summary>
	/// Both ids stay null until BuySuccess2 first runs, and afterwards keep the values from the
	/// latest purchase.
	/// </summary>
	private string orderId;
	private string productId;

	// Use this for initialization
	private void Start () {
		InitBuy();
	}
	
	// Update is called once per frame
	private void Update () {
	}

    private void OnClick() {
		BuyStart();
	}
	
	private void InitBuy() {
		if(MainManager.instance.GetLanguageIsJapanese(false)) {
			title.text = titleJp;
			text.text = textJp;
			text2.text = text2Jp;
		} else {
			title.text = titleEn;
			text.text = textEn;
			text2.text = text2En;
		}
	}
	
	public void Open() {
		window.openFlag = true;
		
		if(MainManager.instance.GetLanguageIsJapanese(false)) {
			title.text = titleJp;
			text.text = textJp;
			text2.text = text2Jp;
		} else {
			title.text = titleEn;
			text.text = textEn;
			text2.text = text2En;
		}
	}
	
	/// <summary>
	/// Activates the window object if it is inactive, then starts billing without a confirmation
	/// click.
	/// </summary>
	public void DirectOpen() {
		window.openFlag = true;
		if( window.gameObject.activeSelf != true ){
			window.gameObject.SetActive(true) ;
		}
		if(MainManager.instance.GetLanguageIsJapanese(false)) {
			title.text = titleJp;
			text.text = textJp;
			text2.text = text2Jp;
		} else {
			title.text = titleEn;
			text.text = textEn;
			text2.text = text2En;
		}
		BuyStart();
	}
	
	public void Close() {
		window.openFlag = false;
	}
	
	public void BuyStart() {
		Debug.Log("OnClickBuy");
		// In the editor this returns before the indicator or billing starts, so no callbacks run
		// and the window stays open.
		if (Application.isEditor) {
            //非対応
			return;
		}
		// Started here and stopped in BuySuccess2 or BuyFailure, whichever one the billing flow
		// calls.
		Handheld.StartActivityIndicator();
		BillingManager.Initialize(publicKey, BuySuccess1, BuyFailure);
	}
	
	private void BuySuccess1() {
		Debug.Log("BuySuccess1");
		Debug.Log("BuySuccess1 itemId = " + itemId);
		BillingManager.PurchaseProduct(itemId, BuySuccess2, BuyFailure);
	}
	
	private void BuySuccess2(GooglePurchase purchase) {
		Debug.Log("BuySuccess2");
		
		// Stored before the success callbacks run, because those callbacks call SendPurchaseData,
		// which reads productId and orderId.
		productId = purchase.productId;
		orderId = purchase.orderId;

		Handheld.StopActivityIndicator();

		for( int i = 0; i < buySccessMethodList.Count; i++ ) {
			buySccessMethodList[i].Send();
		}
		//成功時コールバック
		for( int i = 0; i < buyCloseMethodList.Count; i++ ) {
			buyCloseMethodList[i].Send();
		}
		//成功時コールバック
		for( int i = 0; i < buySpecialMethodList.Count; i++ ) {
			buySpecialMethodList[i].Send();
		}
		//メッセージ開けたままの挙動対応
		window.openFlag = false;
	}
	
	private void BuyFailure() {
		Debug.Log("BuyFailure");
		Handheld.StopActivityIndicator();
		
		// Close callbacks run on both outcomes, while special callbacks run only after success.
		window.openFlag = false;
		//失敗時コールバック
		for( int i = 0; i < buyCloseMethodList.Count; i++ ) {
			buyCloseMethodList[i].Send();
		}
	}
   
    /// <summary>
    /// 購入履歴データ送信
    /// </summary>
    /// <param name="itemCategory">Item category.</param>
    /// <param name="itemRank">Item rank.</param>
    /// <param name="itemBefore">Item before.</param>
    /// <param name="itemAfter">Item after.</param>
    /// <param name="cashValue">Cash value.</param>
    public void SendPurchaseData(int itemCategory, int itemRank, int itemBefore, int itemAfter, int cashValue) {
        // complete_status and app_ver are fixed strings. The other values come from the arguments
        // and from the ids saved by BuySuccess2.
        purchaseOperation = JsonManager.Create(
                "https://api.bubblegame.example/bubble4web/rest/history/insertUserPurchase",
                SendPurchaseDataSuccess,
                SendPurchaseDataFailure,
                "device_id", Global.deviceId,
                "item_category", itemCategory.ToString(),
                "item_rank", itemRank.ToString(),
                "item_before", itemBefore.ToString(),
                "item_after", itemAfter.ToString(),
                "complete_status", "1",
                "app_ver", "2",
                "pruduct_id", productId,
                "cash_value", cashValue.ToString(),
                "order_number", orderId
            );
        purchaseOperation.Start();
    }
    
    private void SendPurchaseDataSuccess() {
    }
    
    private void SendPurchaseDataFailure() {
    }
}
