/*
 * Opens a BuyDiamondWindow for an item paid for with the in-game diamond balance instead of
 * through billing. The integer value of itemType indexes parallel static tables of titles, texts,
 * sprite, success-method name and diamond price, so every table must keep the same order as
 * ItemType. When the window accepts the purchase, it deducts the price and calls the BuySuccess...
 * method named in the table. That method grants the item, saves, and reports the change through
 * BuyDiamondWindow.SendUserItemsData.
 */
using UnityEngine;

/// <summary>
/// buyButtonに使用。ボタンの名称、アイテムデータ等を記述
/// buyWindow後続メッソド関連は、空なら空、1つな不要、2つ以上なら必要
/// buy-success-method-Name専用
/// </summary>
public class BuyDiamondButton : MonoBehaviour {
	/// <summary>
	/// Max equals 8, the length of every table below, so it only counts the real entries. An
	/// itemType of Max would index past the end of each table.
	/// </summary>
	public enum ItemType{
		ContinueTicket = 0,		//コンティニュー
		LifeUp,					//ライフアップ
		LifeLimitPlus,			//上限
		StarBubble,				//バブル
		AllColorBubble,			//バブル
		BombBubble,				//バブル
		SameColorBubble,		//バブル
		Reflection,				//バブル反射
		Max,
	}
	
	public ItemType itemType;
	public BuyDiamondWindow buyDiamondWindow;
	/// <summary>
	/// Copied into the window on open. When true, a click on the window takes the
	/// BuyStartDirectDiamond path, which falls back to a BuyButton on the window's object when
	/// diamonds are short.
	/// </summary>
	public bool directFlag;
	public static readonly string[] titleJP = new string[]{
			"バブル購入",				
			"ライフポイントx5",		
			"ライフ上限+3",			
			"ブレイクバブルx3",		
			"虹バブル x3",			
			"ボムバブル x3",		
			"虹ハットバブル x3",	
			"反射 x3",				
		};
	public static readonly string[] titleEN = new string[]{
			"BuyBubble",					
			"LifePoint x5",				
			"LifeLimit+3",					
			"Break Bubble x3",				
			"AllColorBubble x3",			
			"BombBubble x3",				
			"SameColorBreakBubble x3",		
			"Reflection x3",				
		};
	
	public static readonly string[] textJP = new string[]{
			"バブルが8個増えます。",						
			"ステージに挑戦するためのポイントです",	
			"ライフ上限が増えます",						
			"どんなバブルでも破壊できます。",				
			"全ての色のバブルと同じとして扱います。",		
			"周りのバブルを破壊します。",					
			"同じ色のバブルを全て破壊します。",			
			"ターゲットが壁に反射するようになります",		
		};
	public static readonly string[] textEN = new string[]{
			"Increases 8 bubble.",						
			"It is a point of order to challenge the stage",
			"Life limit increases.",						
			"Destroy any bubble.",							
			"The same as the bubble of all colors.",		
			"Destroy the bubble around.",					
			"Destroy all bubbles of the same color.",		
			"Target will be to reflect on the wall.",		
		};
		
	public static readonly string[] itemSpriteName = new string[]{
            "ball",
    		"life",
            "add_life",
            "block_26_1",
            "block_19_1",
            "block_18_1",
            "block_22_1",
            "reflect"
		};
	/// <summary>
	/// Each entry is registered with this GameObject as the success callback, so it must match a
	/// method name below exactly. For example, index 0 stays BuySccessContinueTicket as written.
	/// </summary>
	public static readonly string[] buySuccessMethodName = new string[]{
			"BuySccessContinueTicket",
			"BuySuccessLifePoint",
			"BuySuccessAddLifeLimit",
			"BuySuccessStarBubble",
			"BuySuccessAllColorBubble",
			"BuySuccessBombBubble",
			"BuySuccessSameColorBubble",
			"BuySuccessReflection",
		};
		
    // ダイヤの必要数
    public static readonly int[] itemPrice = new int[]{
            1,
    		1,
            15,
            2,
            2,
            2,
            2,
            2,
	};

	/// <summary>
	/// When false, a click on this button does nothing.
	/// </summary>
	public bool onClickFlag = true;
    private GameObject itemNumText;
	
	// Use this for initialization
	private void Start () {
	}
	
	// Update is called once per frame
	private void Update () {
	}
	
	private void OnClick() {
		if( onClickFlag ) OpenBuyWindow();
	}

	public void OpenBuyWindow() {
		// One cast feeds every table, so all fields come from the same row. For StarBubble, index
		// 3, the window gets sprite block_26_1, method BuySuccessStarBubble and price 2.
		int type = (int)itemType;
		// Cleared so that only this button's method runs on the next successful purchase.
		buyDiamondWindow.buySccessMethodList.Clear();
		buyDiamondWindow.buySccessMethodList.Add(new CallMethod(this.gameObject,buySuccessMethodName[type],string.Empty));
		
		buyDiamondWindow.titleJp = titleJP[type];
		buyDiamondWindow.titleEn = titleEN[type];
		buyDiamondWindow.itemSprite.spriteName = itemSpriteName[type];
		buyDiamondWindow.textJp = textJP[type];
		buyDiamondWindow.textEn = textEN[type];
		buyDiamondWindow.itemPrise = itemPrice[type];
		buyDiamondWindow.directFlag = directFlag;
		
		buyDiamondWindow.Open();
	}

    // 以下アイテム作成が終了したら処理
    // ライフ回復
    private void BuySuccessLifePoint() {
		// By the time this runs, the window has already subtracted the price from diamondPoint, so
		// diamondBefore is rebuilt by adding the price back. With 10 diamonds and price 1, the
		// window leaves 9 and this reports before 10, after 9. The Save here also stores that
		// deduction, because the window's buy methods do not call Save.
		SaveData.instance.data.chancePoint += 5;
		SaveData.instance.Save();
        // The itemId and stageNumber arguments are 0 in every call in this class; 0 equals
        // BuyDiamondWindow.ItemId.Buy, and stageNumber is sent as coin_type.
        BuyDiamondWindow.SendUserItemsData(
             (int)BuyDiamondWindow.Category.LifeUp,              //int itemCategory
             0,                    //itemId
             0,
             5,                      //int itemNum                        
             SaveData.instance.data.chancePoint - 5,     //int itemBefore
             SaveData.instance.data.chancePoint,     //int itemAfter
             itemPrice[(int)itemType],           //int diamondValue
             SaveData.instance.data.diamondPoint + itemPrice[(int)itemType],  //int diamondBefore
             SaveData.instance.data.diamondPoint     //int diamondAfter
        );
	}
    /// <summary>
    /// The price is read through this component's itemType, 1 for ContinueTicket at index 0. The
    /// reported diamond figures match the deduction only when itemType is the type this method
    /// grants.
    /// </summary>
    private void BuySccessContinueTicket() {
		SaveData.instance.data.continuePoint ++;
		SaveData.instance.Save();
        BuyDiamondWindow.SendUserItemsData(
             (int)BuyDiamondWindow.Category.ContinueTicket,              //int itemCategory
             0,                    //itemId
             0,
             1,                      //int itemNum                        
             SaveData.instance.data.continuePoint - 1,     //int itemBefore
             SaveData.instance.data.continuePoint,     //int itemAfter
             itemPrice[(int)itemType],           //int diamondValue
             SaveData.instance.data.diamondPoint + itemPrice[(int)itemType],  //int diamondBefore
             SaveData.instance.data.diamondPoint     //int diamondAfter

        );
	}
    private void BuySuccessStarBubble() {
		SaveData.instance.data.starBubblePoint += 3;
		SaveData.instance.Save();
        BuyDiamondWindow.SendUserItemsData(
             (int)BuyDiamondWindow.Category.StarBubble,              //int itemCategory
             0,                    //itemId
             0,
             3,                      //int itemNum                        
             SaveData.instance.data.starBubblePoint - 3,     //int itemBefore
             SaveData.instance.data.starBubblePoint,     //int itemAfter
             itemPrice[(int)itemType],           //int diamondValue
             SaveData.instance.data.diamondPoint + itemPrice[(int)itemType],  //int diamondBefore
             SaveData.instance.data.diamondPoint     //int diamondAfter

        );

	}
    private void BuySuccessAddLifeLimit() {
		// chanceMax and chancePoint both rise by 3, but only chanceMax is reported as the item
		// change.
		SaveData.instance.data.chanceMax += 3;
		SaveData.instance.data.chancePoint += 3;
		SaveData.instance.Save();
        BuyDiamondWindow.SendUserItemsData(
             (int)BuyDiamondWindow.Category.LifeLimitPlus,              //int itemCategory
             0,                    //itemId
             0,
             3,                      //int itemNum                        
             SaveData.instance.data.chanceMax - 3,     //int itemBefore
             SaveData.instance.data.chanceMax,     //int itemAfter
             itemPrice[(int)itemType],           //int diamondValue
             SaveData.instance.data.diamondPoint + itemPrice[(int)itemType],  //int diamondBefore
             SaveData.instance.data.diamondPoint     //int diamondAfter

        );
	}
    private void BuySuccessBombBubble() {
		SaveData.instance.data.bombBubblePoint += 3;
		SaveData.instance.Save();
        BuyDiamondWindow.SendUserItemsData(
             (int)BuyDiamondWindow.Category.BombBubble,              //int itemCategory
             0,                    //itemId
             0,
             3,                      //int itemNum                        
             SaveData.instance.data.bombBubblePoint - 3,     //int itemBefore
             SaveData.instance.data.bombBubblePoint,     //int itemAfter
             itemPrice[(int)itemType],           //int diamondValue
             SaveData.instance.data.diamondPoint + itemPrice[(int)itemType],  //int diamondBefore
             SaveData.instance.data.diamondPoint     //int diamondAfter

        );
	}
    private void BuySuccessAllColorBubble() {
		SaveData.instance.data.allColorBubblePoint += 3;
		SaveData.instance.Save();
        BuyDiamondWindow.SendUserItemsData(
             (int)BuyDiamondWindow.Category.AllColorBubble,              //int itemCategory
             0,                    //itemId
             0,
             3,                      //int itemNum                        
             SaveData.instance.data.allColorBubblePoint - 3,     //int itemBefore
             SaveData.instance.data.allColorBubblePoint,     //int itemAfter
             itemPrice[(int)itemType],           //int diamondValue
             SaveData.instance.data.diamondPoint + itemPrice[(int)itemType],  //int diamondBefore
             SaveData.instance.data.diamondPoint     //int diamondAfter

        );

	}
    private void BuySuccessSameColorBubble() {

		SaveData.instance.data.sameColorBubblePoint += 3;
		SaveData.instance.Save();
        BuyDiamondWindow.SendUserItemsData(
             (int)BuyDiamondWindow.Category.SameColorBubble,              //int itemCategory
             0,                    //itemId
             0,
             3,                      //int itemNum                        
             SaveData.instance.data.sameColorBubblePoint - 3,     //int itemBefore
             SaveData.instance.data.sameColorBubblePoint,     //int itemAfter
             itemPrice[(int)itemType],           //int diamondValue
             SaveData.instance.data.diamondPoint + itemPrice[(int)itemType],  //int diamondBefore
             SaveData.instance.data.diamondPoint     //int diamondAfter

        );

	}
    /// <summary>
    /// Grants the item in the last table row, index 7. Its category value 17 exists only in
    /// BuyDiamondWindow.Category.
    /// </summary>
    private void BuySuccessReflection() {
		SaveData.instance.data.reflectionPoint += 3;
		SaveData.instance.Save();

        BuyDiamondWindow.SendUserItemsData(
             (int)BuyDiamondWindow.Category.Reflection,              //int itemCategory
             0,                    //itemId
             0,
             3,                      //int itemNum                        
             SaveData.instance.data.reflectionPoint - 3,     //int itemBefore
             SaveData.instance.data.reflectionPoint,     //int itemAfter
             itemPrice[(int)itemType],           //int diamondValue
             SaveData.instance.data.diamondPoint + itemPrice[(int)itemType],  //int diamondBefore
             SaveData.instance.data.diamondPoint     //int diamondAfter

        );

    }

    //アイテム数 更新
    private void UpdateItemNum(string itemPath, int itemNum) {
        // Finds the label by hierarchy path and writes an x plus the count, so 3 becomes "x3".
        // Nothing changes if no object has that path.
        itemNumText = GameObject.Find(itemPath);
        if (itemNumText!=null) {
            itemNumText.transform.GetComponent<UILabel>().text = "x"+itemNum;
        }
    }
}
