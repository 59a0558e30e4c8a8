/*
 * Loads one item's data and follow-up callbacks into a shared BuyWindow, then either shows that
 * window for confirmation or starts the purchase at once, depending on two click flags. The button
 * registers the name of one of its own BuySuccess... methods, together with this GameObject, as
 * the window's only success callback. After billing succeeds, the window calls Send on it. The
 * chosen method raises the matching SaveData counter, saves, and reports the before and after
 * amounts through the same window's SendPurchaseData. Because the window is shared, each click
 * overwrites the item data any other button left in it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// buyButtonに使用。ボタンの名称、アイテムデータ等を記述
/// buyWindow後続メッソド関連は、空なら空、1つな不要、2つ以上なら必要
/// buy-success-method-Name専用
/// </summary>
public class BuyButton : MonoBehaviour {
	/// <summary>
	/// These values are sent as item_category through SendPurchaseData, and the gaps between groups
	/// are explicit, so existing members should keep their numbers. BuyDiamondWindow.Category uses
	/// the same numbers for the members both enums define.
	/// </summary>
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
		Diamond_1 = 21,
		Diamond_2 = 22,
		Diamond_3 = 23,
		Diamond_4 = 24,
		Diamond_5 = 25,		
		Diamond_6 = 26,		
		StageUnlock = 31,
		DifficultStageUnlock = 32,
		WednesdayEventStageUnlock = 33,
	}
	
	/// <summary>
	/// This must be assigned before any click, because OpenBuyWindow and DirectBuyItem dereference
	/// it directly.
	/// </summary>
	public BuyWindow buyWindow;
	/// <summary>
	/// Names one of the BuySuccess... methods below and must match it exactly, including spellings
	/// such as BuySccessContinueTicket.
	/// </summary>
	public string buySuccessMethodName;
	public string itemId;
	public string titleJp;
	public string titleEn;
	public string itemSpriteName;
	public string textJp;
	public string textEn;
	public bool buyDirectFlag = false;
	/// <summary>
	/// Handed to the window by reference, not copied, so later edits to this list are seen by the
	/// window. The window runs these callbacks only after a successful purchase.
	/// </summary>
	public List<CallMethod> buySpecialMethodList;
	public bool onClickFlag = true;
    private GameObject itemNumText;
    
	// Use this for initialization
	private void Start () {
	}
	
	// Update is called once per frame
	private void Update () {
	}
	
	/// <summary>
	/// The two flags are checked independently. With the defaults (onClickFlag true, buyDirectFlag
	/// false) only the confirmation window opens. With both true, the window opens and is then
	/// refilled by DirectBuyItem, which starts the purchase immediately.
	/// </summary>
	private void OnClick() {
		if( onClickFlag ) OpenBuyWindow();
		if( buyDirectFlag ) DirectBuyItem();
	}

	public void OpenBuyWindow() {
		// Clearing first keeps exactly one success callback, this button's, so a method registered
		// by a previous button cannot also fire on the next purchase.
		buyWindow.buySccessMethodList.Clear();
		
		buyWindow.buySccessMethodList.Add(new CallMethod(this.gameObject,buySuccessMethodName,string.Empty));
		
		buyWindow.itemId = itemId;
		buyWindow.titleJp = titleJp;
		buyWindow.titleEn = titleEn;
		buyWindow.itemSprite.spriteName = itemSpriteName;
		buyWindow.textJp = textJp;
		buyWindow.textEn = textEn;
		
		buyWindow.buySpecialMethodList = buySpecialMethodList;
		
		buyWindow.Open();
	}

	/// <summary>
	/// Does the same setup as OpenBuyWindow, but ends with DirectOpen, which activates the window
	/// object if needed and begins billing without waiting for a confirmation click.
	/// </summary>
	public void DirectBuyItem() {
		buyWindow.buySccessMethodList.Clear();
		
		buyWindow.buySccessMethodList.Add(new CallMethod(this.gameObject,buySuccessMethodName,string.Empty));
		
		buyWindow.itemId = itemId;
		buyWindow.titleJp = titleJp;
		buyWindow.titleEn = titleEn;
		buyWindow.itemSprite.spriteName = itemSpriteName;
		buyWindow.textJp = textJp;
		buyWindow.textEn = textEn;
		
		buyWindow.buySpecialMethodList = buySpecialMethodList;
		
		buyWindow.DirectOpen();
	}

    // ライフ回復
    private void BuySuccessLifePoint() {
		// Each success method raises a counter, saves, then reports before and after, with before
		// recomputed by subtracting the amount just added. For example, chancePoint 2 becomes 7
		// and is reported as before 2, after 7. The last argument goes out as cashValue.
		SaveData.instance.data.chancePoint += 5;
		SaveData.instance.Save();

        buyWindow.SendPurchaseData(
                (int)Category.LifeUp,
                5,
                SaveData.instance.data.chancePoint - 5,
                SaveData.instance.data.chancePoint,
                99
            );
	}
    private void BuySccessContinueTicket() {
		SaveData.instance.data.continuePoint ++;
		SaveData.instance.Save();

        buyWindow.SendPurchaseData(
                (int)Category.ContinueTicket,
                1,
                SaveData.instance.data.continuePoint - 1,
                SaveData.instance.data.continuePoint,
                99
            );

	}
    private void BuySuccessStarBubble() {
		SaveData.instance.data.starBubblePoint += 3;
		SaveData.instance.Save();

        buyWindow.SendPurchaseData(
                (int)Category.StarBubble,
                1,
                SaveData.instance.data.starBubblePoint - 3,
                SaveData.instance.data.starBubblePoint,
                180
            );

	}
    private void BuySuccessAddLifeLimit() {
		// Both the maximum and the current value rise by 3, but only chanceMax is reported. For
		// example, chanceMax 5 rising to 8 is sent as before 5, after 8.
		SaveData.instance.data.chanceMax += 3;
		SaveData.instance.data.chancePoint += 3;
		SaveData.instance.Save();

        buyWindow.SendPurchaseData(
                (int)Category.LifeLimitPlus,
                3,
                SaveData.instance.data.chanceMax - 3,
                SaveData.instance.data.chanceMax,
                1000
            );

	}
    private void BuySuccessBombBubble() {
		SaveData.instance.data.bombBubblePoint += 3;
		SaveData.instance.Save();

        buyWindow.SendPurchaseData(
                (int)Category.BombBubble,
                1,
                SaveData.instance.data.bombBubblePoint - 3,
                SaveData.instance.data.bombBubblePoint,
                180
            );

	}
    private void BuySuccessAllColorBubble() {
		SaveData.instance.data.allColorBubblePoint += 3;
		SaveData.instance.Save();

        buyWindow.SendPurchaseData(
                (int)Category.AllColorBubble,
                1,
                SaveData.instance.data.allColorBubblePoint - 3,
                SaveData.instance.data.allColorBubblePoint,
                180
            );

	}
    private void BuySuccessSameColorBubble() {
		SaveData.instance.data.sameColorBubblePoint += 3;
		SaveData.instance.Save();

        buyWindow.SendPurchaseData(
                (int)Category.SameColorBubble,
                1,
                SaveData.instance.data.sameColorBubblePoint - 3,
                SaveData.instance.data.sameColorBubblePoint,
                180
            );

	}

    //アイテム数 更新
    private void UpdateItemNum(string itemPath, int itemNum) {
        // Finds the object by hierarchy path and writes the count with an x prefix, so itemNum 3
        // gives "x3". If no object has that path, nothing changes.
        itemNumText = GameObject.Find(itemPath);
        if (itemNumText!=null) {
            itemNumText.transform.GetComponent<UILabel>().text = "x"+itemNum;
        }
    }

    /// <summary>
    /// 課金ダイヤモンド BuySuccessDiamondXXで固定 XXは番号
    /// </summary>
    private void BuySuccessDiamond1() {
		// Diamond1 through Diamond6 add 1, 6, 12, 30, 60 and 90 to diamondPoint. Each reports that
		// same amount as itemRank, along with its own fixed number as cashValue.
		SaveData.instance.data.diamondPoint ++;
		SaveData.instance.Save();

        buyWindow.SendPurchaseData(
                (int)Category.Diamond_1,
                1,
                SaveData.instance.data.diamondPoint - 1,
                SaveData.instance.data.diamondPoint,
                99
            );
	}
    /// <summary>
    /// 課金ダイヤモンド BuySuccessDiamondXXで固定 XXは番号
    /// </summary>
    private void BuySuccessDiamond2() {
		SaveData.instance.data.diamondPoint += 6;
		SaveData.instance.Save();

        buyWindow.SendPurchaseData(
                (int)Category.Diamond_2,
                6,
                SaveData.instance.data.diamondPoint - 6,
                SaveData.instance.data.diamondPoint,
                460
            );
	}
    /// <summary>
    /// 課金ダイヤモンド BuySuccessDiamondXXで固定 XXは番号
    /// </summary>
    private void BuySuccessDiamond3() {
		SaveData.instance.data.diamondPoint += 12;
		SaveData.instance.Save();

        buyWindow.SendPurchaseData(
                (int)Category.Diamond_3,
                12,
                SaveData.instance.data.diamondPoint - 12,
                SaveData.instance.data.diamondPoint,
                850
            );
	}
    /// <summary>
    /// 課金ダイヤモンド BuySuccessDiamondXXで固定 XXは番号
    /// </summary>
    private void BuySuccessDiamond4() {
		SaveData.instance.data.diamondPoint += 30;
		SaveData.instance.Save();

        buyWindow.SendPurchaseData(
                (int)Category.Diamond_4,
                30,
                SaveData.instance.data.diamondPoint - 30,
                SaveData.instance.data.diamondPoint,
                2000
            );
	}
    /// <summary>
    /// 課金ダイヤモンド BuySuccessDiamondXXで固定 XXは番号
    /// </summary>
    private void BuySuccessDiamond5() {
		SaveData.instance.data.diamondPoint += 60;
		SaveData.instance.Save();

        buyWindow.SendPurchaseData(
                (int)Category.Diamond_5,
                60,
                SaveData.instance.data.diamondPoint - 60,
                SaveData.instance.data.diamondPoint,
                3800
            );
	}
    /// <summary>
    /// 課金ダイヤモンド BuySuccessDiamondXXで固定 XXは番号
    /// </summary>
    private void BuySuccessDiamond6() {
		SaveData.instance.data.diamondPoint += 90;
		SaveData.instance.Save();

        buyWindow.SendPurchaseData(
                (int)Category.Diamond_6,
                90,
                SaveData.instance.data.diamondPoint - 90,
                SaveData.instance.data.diamondPoint,
                5200
            );
	}
    private void BuySuccessHammer() {
    }
    private void BuySuccessRainbow() {
    }
}
