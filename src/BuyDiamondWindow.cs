/*
 * Confirmation window for items bought with diamonds. A button fills the public text, price and
 * callback fields, Open shows them in the current language, and a click spends the price from
 * SaveData's diamondPoint. On success the success callbacks run first, then the close callbacks,
 * then the window closes. On a shortage it either replays the plus button's click targets or, in
 * direct mode, hands over to a BuyButton on the same object.
 */
using ObveZa.Android.Billing;
using ObveZa.MonoBehaviour.WWW.Json;
using Prime31;
using System.Collections.Generic;
using UnityEngine;

public class BuyDiamondWindow : MonoBehaviour {
	public enum Category{
		AdFree = 0,
		Coin = 1,				//コイン系。今はまだない
		Cash = 2,				//リアルマネー。実装するなら別途
		ContinueTicket = 3,		//コンティニュー
		GachaTicket = 4,		//ガチャ
		LifeUp = 5,				//ライフアップ
		StarBubble = 11,
		LifeLimitPlus = 13,
		BombBubble = 14,
		AllColorBubble = 15,
		SameColorBubble = 16,
		Reflection = 17,
		Diamond = 21,
	}

	/// <summary>
	/// SendUserItemsDataの目的。Categoryの値と同じ。
	/// </summary>
	public enum UserItemsCategories{
		/// <summary>
		/// Each member aliases a Category value, so its number is the one sent as item_category.
		/// </summary>
		連続挑戦包み = (int)Category.ContinueTicket,
		スターボール = (int)Category.StarBubble,
		未発見アイテム = (int)Category.Diamond,
	}

	/// <summary>
	/// SendUserItemsDataの消費区分。ItemIdの値と同じ。
	/// </summary>
	public enum ItemMove{
		/// <summary>
		/// Two members share the value of ItemId.Use, which C# enums allow.
		/// </summary>
		連続挑戦包み = (int)ItemId.Use,
		スターボール = (int)ItemId.Use,
		未発見アイテム_Diamond = (int)ItemId.Get,
	}

	public enum ItemId{		//課金以外
		Buy = 0,			//ポイント購入
		Use = 1,			//アイテムの使用
		Get = 2,			//アイテムの取得
	}

	[HideInInspector]
	private const string text2Jp = "使用しますか？";
	[HideInInspector]
	private const string text2En = "Do you want to use this?";
	
	public UILabel title;
	[HideInInspector]
	public string titleJp;
	[HideInInspector]
	public string titleEn;
	public UISprite itemSprite;
	
	public UILabel text;
	[HideInInspector]
	public string textJp;
	[HideInInspector]
	public string textEn;
	public UILabel text2;
	public UILabel diamondText;
	
	[HideInInspector]
	public int itemPrise;
	
	public GameObject plusButton;
	
	public List<CallMethod> buySccessMethodList;
	public List<CallMethod> buyCloseMethodList;

	public MessageWindow window;

	[HideInInspector]
	public bool directFlag;

	// Use this for initialization
	private void Start () {
		InitBuy();
	}
	
	// Update is called once per frame
	private void Update () {
	}
	
	private void OnClick() {
		if( directFlag ) BuyStartDirectDiamond();
		else BuyStart();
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
		diamondText.text = "x" + itemPrise.ToString() ;
	}
	
	/// <summary>
	/// Repeats InitBuy's setup because Start runs only once, while buttons change titleJp, textJp
	/// and itemPrise before each Open. A price of 15 shows as "x15".
	/// </summary>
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
		diamondText.text = "x" + itemPrise.ToString() ;
	}
	
	public void Close() {
		window.openFlag = false;
	}
	
	public void BuyStart() {
		if(directFlag) {
			BuyStartDirectDiamond();
			return;
		}
		
		Debug.Log("OnClickBuy");
		
		if(Application.isEditor) {
		}
		
		// An equal balance is enough: 2 diamonds buy a price-2 item and leave 0. The deduction
		// happens before the success callbacks, which is why they add the price back to report
		// diamondBefore.
		if( SaveData.instance.data.diamondPoint >= itemPrise ) {
			SaveData.instance.data.diamondPoint -= itemPrise;
			
			
			for( int i = 0; i < buySccessMethodList.Count; i++ ) {
				buySccessMethodList[i].Send();
			}
			//成功時コールバック
			for( int i = 0; i < buyCloseMethodList.Count; i++ ) {
				buyCloseMethodList[i].Send();
			}
			window.openFlag = false;
		} else {
			// On a shortage, each non-null target in the plus button's TouchMessage is sent its
			// method name and string parameter, as if the plus button were tapped.
			// DontRequireReceiver lets a target without that method be passed over.
			TouchMessage touchMessage = plusButton.GetComponent<TouchMessage>();
			for( int i = 0 ; i < touchMessage.sendObjects.Count ; i++){
				if (touchMessage.sendObjects[i].sendObject != null){
					touchMessage.sendObjects[i].sendObject.SendMessage(touchMessage.sendObjects[i].methodName, 
						touchMessage.sendObjects[i].stringParam, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
		
	}

	public void BuyStartDirectDiamond() {
		Debug.Log("OnClickBuy");
		
		if(Application.isEditor) {
		}
		
		if( SaveData.instance.data.diamondPoint >= itemPrise ) {
			SaveData.instance.data.diamondPoint -= itemPrise;
					
			for( int i = 0; i < buySccessMethodList.Count; i++ ) {
				buySccessMethodList[i].Send();
			}
			//成功時コールバック
			for( int i = 0; i < buyCloseMethodList.Count; i++ ) {
				buyCloseMethodList[i].Send();
			}
			//メッセージ開けたままの挙動対応
			window.openFlag = false;
		} else {
			// Requires a BuyButton component on this same GameObject. When diamonds are short, the
			// item is bought through that BuyButton's billing flow instead.
			gameObject.GetComponent<BuyButton>().DirectBuyItem() ;
		}
		
	}

    public static void SendUserItemsData(int itemCategory, int itemId, int stageNumber, int itemNum, int itemBefore, int itemAfter, int diamondValue, int diamondBefore, int diamondAfter) {
        JsonOperation operation = null;
        // Parameters are sent under differently named keys. stageNumber goes to coin_type.
        // diamondValue, diamondBefore and diamondAfter go to coin_usage, coin_before and
        // coin_after. itemNum, itemBefore and itemAfter go to user_state01 through user_state03.
        operation = JsonManager.Create(
                "https://api.bubblegame.example/bubble4web/rest/history/insertUserItems",
                SendPurchaseDataSuccess,
                SendPurchaseDataFailure,
                "device_id", Global.deviceId,
                "item_category", itemCategory.ToString(),
                "item_id", itemId.ToString(),
                "coin_type", stageNumber.ToString(),
                "coin_usage", diamondValue.ToString(),
                "coin_before", diamondBefore.ToString(),
                "coin_after", diamondAfter.ToString(),
                "user_state01", itemNum.ToString(),
                "user_state02", itemBefore.ToString(),
                "user_state03", itemAfter.ToString(),
                "app_ver", "2"
            );
        operation.Start();
    }
    
    private static void SendPurchaseDataSuccess() {
    }
    
    private static void SendPurchaseDataFailure() {
    }
}
