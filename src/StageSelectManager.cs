/*
 * Runs an NGUI stage-select screen. On Start it shows the life count, clones the template stage
 * icons to fill the current world of up to 100 stages, sizes the drag collider and moves the drag
 * camera to the current stage icon, and shows the star total. If a next-stage motion was
 * requested, it also plays a lock-break animation whose iTween callbacks chain PlayStageParticle,
 * then SetNextStageReadyWindow, which grants unlocks and opens the ready window. Every frame it
 * rewrites the life, timer, shop and diamond labels from SaveData. State crosses scenes through
 * WorldManager's static getters and setters and the static firstFlag and autoNextStageOpen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StageSelectManager : MonoBehaviour
{
 
    #region public

    /// <summary>
    /// ステージアイコンの定数
    /// </summary>
    public const int            stageIconTotal = 10000;

    /// <summary>
    /// Its spriteName is set at the end of InitStageIcon from WorldManager.GetBackgroundSpriteName.
    /// </summary>
    public UISprite             background;

	/// <summary> 戻るボタン </summary>
	public UISprite				backButton;
	
    /// <summary> ドラッグカメラ </summary>
	public UIDraggableCamera    dragCamera;

	/// <summary> ドラッグカメラの判定 </summary>
    public UIDragCamera         cameraDragCollider;

	/// <summary> ドラッグパネル </summary>
    public UIPanel              uiDraggablePanel;
	
	/// <summary> 残機数 </summary>
	public UILabel				restLifeText;
	
	/// <summary> 回復タイマー </summary>
	public UILabel				timerLabel;

	/// <summary> バイヤーウインドウ残機 </summary>
	public BuyDiamondButton		lifePointBuyWindow;
	
    /// <summary> ショップウインドウ </summary>
    public MessageWindow        shopWindow;
    /// <summary>
    /// UpdateShop writes the same text to every label in each of these lists every frame, so a list
    /// may hold any number of labels, including none.
    /// </summary>
    public List<UILabel>        shopLifeList;
    public List<UILabel>        shopContinueList;
    public List<UILabel>        shopStarBubbleList;
    public List<UILabel>        shopLifeLimitPlusList;
    public List<UILabel>        shopAllColorList;
    public List<UILabel>        shopSameColorList;
    public List<UILabel>        shopBombBubbleList;
    public List<UILabel>        shopReflectionList;
    
    
    
	/// <summary> バイヤーウインドウダイヤ </summary>
    public MessageWindow        diamondShopWindow;
    
	/// <summary> 
	/// ステージアイコン
	/// </summary>
    public List<StageIcon>      stageIcons;
	
	/// <summary> 
	/// ステージアイコン 全部
	/// </summary>
    public List<StageIcon>      stageIconsAll;
    /// <summary>
    /// Vertical spacing between rows of cloned icons: row n sits n * copyOffsetY above its
    /// template, and StartDragCamera also uses this value to stretch the drag collider.
    /// </summary>
    public float                copyOffsetY;

	/// <summary> 
	/// 次のワールド
	/// </summary>
    public GameObject           nextWorldButton;

	/// <summary> 
	/// 前のワールド
	/// </summary>
    public GameObject           prevWorldButton;
    
   
	/// <summary> 
	/// ベリーハードだいじょうぶ？
	/// </summary>
    public GameObject           difficultWorldButton;

	/// <summary> 
	/// ステージ返事
	/// </summary>
    public MessageWindow        readyWindow;

    /// <summary>
    /// Shown only in Difficult mode by OpenReadyWindow. The box is closed with the item hidden when
    /// clearFlag is true, and open with the item and number shown when it is false.
    /// </summary>
    public GameObject           treasureWindow;
    public UISprite             treasureSprite;
    public UISprite             treasureItem;
    public UILabel              treasureNum;
    
    #endregion // public
    #region private

    /// <summary>
    /// Unlock thresholds for the four items. UseItem compares them with the star entry count plus
    /// one, and CheckUnlock matches them against the current stage number.
    /// </summary>
    private const int           UNLOCK_ALL_COLOR_BUBBLE = 5;
    private const int           UNLOCK_BOMB_BUBBLE = 10;
    private const int           UNLOCK_SAME_COLOR_BUBBLE = 20;
    private const int           UNLOCK_REFLECTION = 30;

    /// <summary>
    /// Scratch vector that StartDragCamera uses to build the collider scale.
    /// </summary>
    private Vector3             vecTemp;

	/// <summary> 
	/// 決めた後
	/// </summary>
    private UILabel             titleLabel;
    /// <summary>
    /// These fields and checkSprite are overwritten on each checkItemLock call, so after
    /// OpenReadyWindow they refer to the Reflection item, which is checked last.
    /// </summary>
    private UISprite            itemSprite;
    private UISprite            lockSprite;

	/// <summary> ハート </summary>
    public Heart                heart;
    /// <summary>
    /// Shared by checkItemLock and UseItem; each call reassigns it to the "Check" child of the item
    /// it handles.
    /// </summary>
    private GameObject          checkSprite;
    /// <summary>
    /// Set by the switch in UseItem; it stays null when itemNo is outside 0–3.
    /// </summary>
    private BuyDiamondButton    buyButton;
    #endregion // private


    #region animation

	/// <summary> 真っ黒 </summary>
    public GameObject           animeFilter;

    /// <summary>
    /// Static, so it survives a scene load. SetNextStageMotion sets it, and InitNextStageMotion
    /// clears it, so one request plays the animation once.
    /// </summary>
    static private bool autoNextStageOpen = false;
    public ParticleSystem       stageParticle;

	/// <summary> 図露 </summary>
    public MessageWindow        unlockWindow;
    public UISprite             unlockItemSprite;
    public UILabel              unlockItemName;
    public UILabel              unlockPowerText;

    public UILabel              diamondNum;
    public UILabel              stageStarNum;

    public GameObject           asterAndGameFeatRight;
    #endregion // animation

    /// <summary>
    /// When true, the next StartDragCamera points the stage number at the last entry of the star
    /// list and clears the flag. The mode-switch methods set it back to true.
    /// </summary>
    public static bool firstFlag = true;

    //=============================================================================
    //  Life
    //=============================================================================

    /// <summary>
    /// コンストラクタ
    /// </summary>
    private void Awake()
    {
        // Awake runs before any Start, so sprites are switched before the icons are cloned and
        // labelled.
        MainManager.instance.AllSpriteTranslationJapanese();
    }

    /// <summary>
    /// 開始
    /// </summary>
    private void Start()
    {
        // Order matters. InitStageIcon must run before StartDragCamera and InitNextStageMotion,
        // because both use stageIconsAll or find icons by the names it assigns.
        this.InitLife();
        this.InitStageIcon();
        this.StartDragCamera();
        this.InitNextStageMotion();
        this.InitDiamond();
    }

    /// <summary>
    /// 更新
    /// </summary>
    private void Update()
    {
        this.UpdateLife();
        this.UpdateShop();
        UpdateDiamond();
    }

	/// <summary>
	/// ドラッグ開始
	/// </summary>
	private void StartDragCamera()
	{
		// When firstFlag is set, the stage number becomes starsList.Count - 1. For example, 12
		// star entries give stage 11, and the camera then looks for the icon named "011".
		int stageNum = WorldManager.GetStageNumber();
		var starsList = WorldManager.GetStageStars();

		/// 最後にクリアしているステージにカメラを合わせる
		if (firstFlag)
		{
			WorldManager.SetStageNumber( starsList.Count - 1 );
			stageNum = WorldManager.GetStageNumber();
			firstFlag = false;
		}
		

        // The collider's x scale becomes 0.75 of the screen width (1080 px gives 810). Its y scale
        // grows by copyOffsetY * templates * clones / 100, then is multiplied by 0.562. With an
        // offset of 200, 10 templates and 100 clones, y grows by 2000 before that factor.
        this.vecTemp = cameraDragCollider.transform.localScale;
        this.vecTemp.x = Screen.width * 1.5f * 0.5f;
        this.vecTemp.y += this.copyOffsetY * (stageIcons.Count * ((float)stageIconsAll.Count / 100));
		this.vecTemp.y *= 0.562f; // drag 修正
        cameraDragCollider.transform.localScale = this.vecTemp;

		// Icons are named by their stage number padded to three digits. With an empty star list
		// the number is -1, the name "-001" is not found, and the camera stays where it is.
		GameObject iconObject = GameObject.Find( stageNum.ToString("000") );
		if ( iconObject == null ) return;

		Vector3 temp = dragCamera.transform.localPosition;
		// Only y is copied, so the camera keeps its x and z.
		temp.y = iconObject.transform.localPosition.y; 
		dragCamera.transform.localPosition = temp;
	}

	/// <summary>
	/// カメラ標的アイコン
	/// </summary>
	/// <param name="index"></param>
	private void SetCameraTargetIcon( string index )
	{
		// int.Parse throws FormatException if the string is not a number.
		WorldManager.SetStageNumber( int.Parse( index ) );
	}
    
    /// <summary>
    /// ライフ調整
    /// </summary>
    private void InitLife()
    {
        // Same label text that UpdateLife refreshes every frame, set once here so it is correct
        // before the first Update.
        this.restLifeText.text = "x" + SaveData.instance.data.chancePoint;
    }

    private void UpdateLife()
    {
        this.restLifeText.text = "x" + SaveData.instance.data.chancePoint;

		// The timer value is truncated to whole seconds and split into minutes and seconds, each
		// padded to two digits. For example, 125.7 becomes "02:05", and 6000 becomes "100:00".
		string timer = string.Empty + 
		((int)SaveData.instance.data.addChanceTimer / 60).ToString("00") + ":" + 
		((int)SaveData.instance.data.addChanceTimer % 60).ToString("00");

		timerLabel.text = timer;
    }

    /// <summary>
    /// 購入成功ライフ
    /// </summary>
    private void BuySuccessLifePoint()
    {
        // Adds 5 lives and saves at once, without comparing against chanceMax.
        SaveData.instance.data.chancePoint += 5;
        SaveData.instance.Save();
    }

    /// <summary>
    /// ショップウインドウ
    /// </summary>
    private void OpenShopWindow()
    {
        // Only sets the window's openFlag; nothing else in this class changes.
        this.shopWindow.openFlag = true;
    }
	
    /// <summary>
    /// ショップウインドウ
    /// </summary>
    private void OpenDiamondShopWindow()
    {
        this.diamondShopWindow.openFlag = true;
    }

	/// <summary>
	/// ショップ更新
	/// </summary>
    private void UpdateShop()
    {
        // ライフ +
        for ( int i = 0; i < this.shopLifeList.Count; i++ )
        {
            // Shows only the lives above 5. For example, 8 lives show "+3", while 5 or fewer show
            // a single space.
            if ( SaveData.instance.data.chancePoint > 5 )
            {
                this.shopLifeList[i].text = "+" + (SaveData.instance.data.chancePoint - 5);
            }
            else
            {
                this.shopLifeList[i].text = " ";
            }
        }

        // 続き保持 
        for ( int i = 0; i < this.shopContinueList.Count; i++ )
        {
            // Each remaining list mirrors one SaveData counter, prefixed with "x".
            this.shopContinueList[i].text = "x" + SaveData.instance.data.continuePoint;
        }
        
        // 星バブル
        for ( int i = 0; i < this.shopStarBubbleList.Count; i++ )
        {
            this.shopStarBubbleList[i].text = "x" + SaveData.instance.data.starBubblePoint;
        }

        // ライフ上限アップ 
        for ( int i = 0; i < this.shopLifeLimitPlusList.Count; i++ )
        {
            this.shopLifeLimitPlusList[i].text = "x" + SaveData.instance.data.chanceMax;
        }

        // オールカラー 
        for ( int i = 0; i < this.shopAllColorList.Count; i++ )
        {
            this.shopAllColorList[i].text = "x" + SaveData.instance.data.allColorBubblePoint;
        }

        // 雷 
        for ( int i = 0; i < this.shopSameColorList.Count; i++ )
        {
            this.shopSameColorList[i].text = "x" + SaveData.instance.data.sameColorBubblePoint;
        }

        // ボンバー 
        for ( int i = 0; i < this.shopBombBubbleList.Count; i++ )
        {
            this.shopBombBubbleList[i].text = "x" + SaveData.instance.data.bombBubblePoint;
        }

        // 反射
        for ( int i = 0; i < this.shopReflectionList.Count; i++ )
        {
            this.shopReflectionList[i].text = "x" + SaveData.instance.data.reflectionPoint;
        }
    }

    //=============================================================================
    //  ステージアイコン
    //=============================================================================
	
	
    /// <summary>
    /// ステージアイコン調整
    /// </summary>
    private void InitStageIcon()
    {
        // 初期化
        List<int> starsList = WorldManager.GetStageStars();
        int starsCount = WorldManager.GetStageStarsCount();
        int stageNum = WorldManager.GetStageNumber();
        int stageTotal = WorldManager.GetStageTotal();
        
        int worldNum = WorldManager.GetWorldNumber();
                
		// A negative world number means none is stored, so it is derived from the cleared count.
		// For example, 150 entries give world 1. It drops by one only when every stage is cleared
		// and the count is a multiple of 100: with 200 of 200 stages cleared, 2 becomes 1.
		if (worldNum < 0) {
			worldNum = starsList.Count / 100;
			if ( starsList.Count >= stageTotal )
			if ( starsList.Count % 100 == 0 )
			{
				worldNum--;
			}
			WorldManager.SetWorldNumber(worldNum);
		}
		
        // ワールドボタン調整
        if (worldNum <= 0)
        {
            // Clamps the world to 0 and hides the previous-world button on the first world.
            worldNum = 0;
            WorldManager.SetWorldNumber(worldNum);

            if (this.prevWorldButton.activeSelf)
            {
                this.prevWorldButton.SetActive(false);
            }
        }
		
		// Hides next-world when this world's 100 stages are not all cleared, or when the next
		// index passes (stageTotal - 1) / 100. For example, with 300 stages the limit is 2, so
		// world 2 hides the button.
		if ( starsList.Count < (worldNum + 1) * 100 || 
            (worldNum + 1 > (stageTotal - 1) / 100) )
        {
            if (this.nextWorldButton.activeSelf)
            {
                this.nextWorldButton.SetActive(false);
            }
        }

		// ステージ生成
		int stageAmount = 100;
		// The last world may be partial. For example, with stageTotal 250 in world 2, 250 < 300,
		// so only 50 stages are built. With exactly 200 stages, world 1 still gets 100.
		if (stageTotal < ( 100 * (worldNum + 1) ) ) 
		{
			stageAmount = stageTotal % 100;
		}
		
        // Number of rows, each holding one copy of every template. Integer division drops the
        // remainder, so 55 stages with 10 templates give 5 rows and 50 icons.
        int count = stageAmount / stageIcons.Count;

		if ( WorldManager.GetStageTotal() >= 999 && worldNum >= 9 ) {
			count = 10;
		}
		

        for (int loop = 0; loop < count; loop++)
        {
            for (int inLoop = 0; inLoop < this.stageIcons.Count; inLoop++)
            {
                // Each clone copies its template's parent and scale and is lifted by loop *
                // copyOffsetY. Its name is loop * templates + (inLoop + 1) + world * 100. For
                // example, 10 templates, world 1, loop 2 and inLoop 4 give "125".
                StageIcon icon = Instantiate(this.stageIcons[inLoop].gameObject).GetComponent<StageIcon>();
                icon.transform.parent = this.stageIcons[inLoop].transform.parent;
                icon.transform.localScale = this.stageIcons[inLoop].transform.localScale;
                icon.transform.localPosition = this.stageIcons[inLoop].transform.localPosition +
                    (Vector3.up * loop * this.copyOffsetY);
                icon.name = (loop * this.stageIcons.Count + (inLoop + 1) + (worldNum * 100)).ToString("000");
                icon.Init();
                // Clones are appended row by row, so the position of an icon in this list follows
                // its stage number within the world.
                this.stageIconsAll.Add( icon );
            }
        }

        for (int loop = 0; loop < this.stageIcons.Count; loop++)
        {
            // Templates are hidden only after cloning, because clones copy the active state of the
            // template they were made from.
            this.stageIcons[loop].gameObject.SetActive(false);
        }

		if ( WorldManager.GetStageTotal() >= 999 && worldNum >= 9 ) {
			this.stageIconsAll[this.stageIconsAll.Count - 1].gameObject.SetActive( false );
		}
		
        // 不適合処理
        if (WorldManager.worldMode == WorldManager.Mode.Normal)
        {
            // In Normal mode the difficult-world button unlocks once there are 100 or more star
            // entries, with the sprite chosen by language. Otherwise it shows a lock sprite and
            // its collider is disabled, so it cannot be tapped.
            if ( SaveData.instance.data.stageStars.Count >= 100 ) {
				
				if ( !MainManager.instance.GetLanguageIsJapanese( true ) ) {
					this.difficultWorldButton.GetComponent<UISprite>().spriteName = "stage_icon_2";
				} else {
					this.difficultWorldButton.GetComponent<UISprite>().spriteName = "stage_icon_2_2";
				}	
                this.difficultWorldButton.GetComponent<BoxCollider>().enabled = true;
            }
            else
            {
                this.difficultWorldButton.GetComponent<UISprite>().spriteName = "frame_6_lock2";
                this.difficultWorldButton.GetComponent<BoxCollider>().enabled = false;
            }
			
			// The back button is shown in Normal mode and hidden in every other mode.
			if ( !backButton.gameObject.activeSelf ) {
				backButton.gameObject.SetActive( true );
			}
        }
        else
        {
			// In any non-Normal mode only the sprite changes; the button's collider is left as it
			// was.
			if ( !MainManager.instance.GetLanguageIsJapanese( true ) ) {
				this.difficultWorldButton.GetComponent<UISprite>().spriteName = "stage_icon_1";
			} else {
				this.difficultWorldButton.GetComponent<UISprite>().spriteName = "stage_icon_1_2";
			}

			if ( backButton.gameObject.activeSelf ) {
				backButton.gameObject.SetActive( false );
			}
        }


		this.background.spriteName = WorldManager.GetBackgroundSpriteName(); // bg background
    }

    /// <summary>
    /// 次の世界
    /// </summary>
    private void SetNextWorld()
    {
        // Only shows the filter and changes the stored world number. The icons are not rebuilt by
        // this method.
        if (!this.animeFilter.activeSelf)
        {
            this.animeFilter.SetActive(true);
        }

        WorldManager.SetWorldNumber( (WorldManager.GetWorldNumber() + 1) );
    }

    /// <summary>
    /// 前の世界
    /// </summary>
    private void SetPrevWorld()
    {
        if (!this.animeFilter.activeSelf)
        {
            this.animeFilter.SetActive(true);
        }

        WorldManager.SetWorldNumber( (WorldManager.GetWorldNumber() - 1) );
    }

    /// <summary>
    /// 難世界
    /// </summary>
    private void SetDifficultWorld()
    {
        if (!this.animeFilter.activeSelf)
        {
            this.animeFilter.SetActive(true);
        }

        // Toggles between Normal and Difficult, and any other mode such as Wednesday or Event1
        // goes to Normal. Setting firstFlag makes the next StartDragCamera jump to the last
        // cleared stage.
        if (WorldManager.worldMode == WorldManager.Mode.Normal)
        {
            WorldManager.worldMode = WorldManager.Mode.Difficult;
        }
        else
        {
            WorldManager.worldMode = WorldManager.Mode.Normal;
        }
		firstFlag = true;
    }

	/// <summary>
	/// 水曜日ワールド
	/// </summary>
	private void SetWednesdayWorld()
	{
        if (!this.animeFilter.activeSelf)
        {
            this.animeFilter.SetActive(true);
        }

        WorldManager.worldMode = WorldManager.Mode.Wednesday;
		firstFlag = true;
	}

	/// <summary>
	/// イベントステージ
	/// </summary>
	private void SetEvent1World()
	{
        if (!this.animeFilter.activeSelf)
        {
            this.animeFilter.SetActive(true);
        }

        WorldManager.worldMode = WorldManager.Mode.Event1;
		firstFlag = true;
	}



	/// <summary>
	/// Per-instance flag, so the panel shift below happens only on the first open for each instance
	/// of this screen.
	/// </summary>
	private bool firstReadyOpenFlag = true;
    /// <summary>
    /// 準備ウインドウ
    /// </summary>
    /// <param name="clearFlag"></param>
    public void OpenReadyWindow(bool clearFlag)
    {
        // ドラッグパネル
        if (firstReadyOpenFlag)
        {
            firstReadyOpenFlag = false;

            // With 29 or more star entries, the item panel's clip range x is set to 100 and its
            // local x to -100.
            if (SaveData.instance.data.stageStars.Count >= 29)
            {
                GameObject panelObject = this.readyWindow.transform.FindChild("Panel/DragPanel").gameObject;
                Vector4 pv = panelObject.transform.GetComponent<UIPanel>().clipRange;
                Vector3 pv2 = panelObject.transform.localPosition;
                pv.x = 100;
                pv2.x = -100;
                panelObject.transform.GetComponent<UIPanel>().clipRange = pv;
                panelObject.transform.localPosition = pv2;
            }
        }
        
		// ステージ解除
		this.checkItemLock( this.readyWindow.transform.FindChild("Panel/DragPanel/AllColorBubble").gameObject, 5, SaveData.instance.data.allColorBubblePoint, 1 );
		// Each call passes the item's unlock stage and its itemNo. The mapping is bomb 0,
		// all-color 1, same-color 2 and reflection 3, the same as the UseItem switch.
		this.checkItemLock( this.readyWindow.transform.FindChild("Panel/DragPanel/BombBubble").gameObject, 10, SaveData.instance.data.bombBubblePoint, 0 );
		this.checkItemLock( this.readyWindow.transform.FindChild("Panel/DragPanel/SameColorBubble").gameObject, 20, SaveData.instance.data.sameColorBubblePoint, 2 );
		this.checkItemLock( this.readyWindow.transform.FindChild("Panel/DragPanel/Reflection").gameObject, 30, SaveData.instance.data.reflectionPoint, 3 );
        
        // 宝箱
        if (WorldManager.worldMode == WorldManager.Mode.Difficult)
        {
            if (!this.treasureWindow.activeSelf)
            {
                this.treasureWindow.SetActive(true);
            }

            // SetNextStageReadyWindow passes false, so after the next-stage animation the box is
            // shown open, raised by 30, with its item and number visible.
            if ( clearFlag )
            {
               treasureSprite.spriteName = "frame_6_6"; // BOX_close
               this.treasureSprite.transform.localPosition = Vector3.zero;
                
				if (this.treasureItem.gameObject.activeSelf) {
					this.treasureItem.gameObject.SetActive(false);
				}

				if (this.treasureNum.gameObject.activeSelf) {
					this.treasureNum.gameObject.SetActive(false);
				}
            }
            else
            {
                treasureSprite.spriteName = "frame_6_5";   // BOX_open
                Vector3 pv = Vector3.zero;
                pv.y = 30f;
                this.treasureSprite.transform.localPosition = pv;
                
                if (!this.treasureItem.gameObject.activeSelf)
                {
                    this.treasureItem.gameObject.SetActive(true);
                }

                if (!this.treasureNum.gameObject.activeSelf)
                {
                    this.treasureNum.gameObject.SetActive(true);
                }
            }
        }
        else if (this.treasureWindow.activeSelf)
        {
            this.treasureWindow.SetActive(false);
        }

        // The window is opened only after every item and the treasure box have been set up.
        this.readyWindow.openFlag = true;
    }



    /// <summary>
    /// 大丈夫
    /// </summary>
    /// <param name="itemObject"></param>
    /// <param name="unlockStageNum"></param>
    /// <param name="itemNum"></param>
    /// <param name="itemNo"></param>
	private void checkItemLock(GameObject itemObject, int unlockStageNum, int itemNum, int itemNo)
	{
        // Requires children named "Title", "Sprite", "Lock" and "Check" under itemObject;
        // FindChild returns null otherwise, and the member access then throws.
        this.titleLabel = itemObject.transform.FindChild("Title").transform.GetComponent<UILabel>();
        this.itemSprite = itemObject.transform.FindChild("Sprite").GetComponent<UISprite>();
        this.lockSprite = itemObject.transform.FindChild("Lock").GetComponent<UISprite>();
        this.checkSprite = itemObject.transform.FindChild("Check").gameObject;
		
		int stageNum = WorldManager.GetStageNumber();
        
        // 解除
        if (SaveData.instance.data.stageStars.Count + 1 >= unlockStageNum || (WorldManager.worldMode) != WorldManager.Mode.Normal)
        {
            // Unlocked when the star entry count plus one reaches the threshold, or in any
            // non-Normal mode. For example, with threshold 5 and 4 entries, 5 >= 5 unlocks.
            this.titleLabel.text = "x" + itemNum;
            this.itemSprite.alpha = 256f;
            
            if (this.lockSprite.gameObject.activeSelf)
            {
                this.lockSprite.gameObject.SetActive(false);
            }
            
			// With no stock the item's use flag is cleared and its check mark hidden, so an empty
			// item cannot stay selected. A positive count leaves the current selection untouched.
			if ( itemNum > 0 ) {
			} else {
				BubbleManager.SetItemUseFlag(itemNo, false);
				if ( this.checkSprite.gameObject.activeSelf ) {
					this.checkSprite.gameObject.SetActive( false );
				}
			}
			
        }
        else
        {
            // While locked the count is blanked, the icon is dimmed to 0.3 alpha, the lock is
            // shown and the use flag is cleared.
            this.titleLabel.text = " ";
            this.itemSprite.alpha = 0.3f;
            
            if (this.lockSprite.gameObject.activeSelf == false)
            {
                this.lockSprite.gameObject.SetActive(true);
            }
            
			BubbleManager.SetItemUseFlag(itemNo, false);
			if ( this.checkSprite.gameObject.activeSelf ) {
				this.checkSprite.gameObject.SetActive( false );
			}
        }
	}


	/// <summary>
	/// プレイ
	/// </summary>
	private void Play()
	{
        // With at least one life, this object and the method name "PlayStage" are handed to the
        // heart animation. With no lives, the life buy window opens instead.
        if (SaveData.instance.data.chancePoint > 0)
        {
            this.heart.PlayAnimation(this.gameObject, "PlayStage");
        }
        else
        {
        	StageSelectManager p = (StageSelectManager)FindObjectOfType(typeof( StageSelectManager ));
        	this.lifePointBuyWindow.OpenBuyWindow();
        }
	}

    /// <summary>
    /// ステージドラマー
    /// </summary>
	private void PlayStage()
	{
        // The life is taken before the Stage scene loads, and it is not saved here.
        SaveData.instance.data.chancePoint--; // count onePlay
		SceneManager.instance.Load("Stage");
	}

    //=============================================================================
    //  アイテム 
    //=============================================================================

    /// <summary>
    /// ItemUse
    /// </summary>
    /// <param name="itemNo"></param>
    private void UseItem(string itemNo)
    {  
        int itemNoInt = int.Parse(itemNo);
        int buyNum = 0;
        this.buyButton = null;
        this.checkSprite = null;

		int stageNum = WorldManager.GetStageNumber();
        
        switch (itemNoInt)
        {
            case 0:
                // Each case returns early while the item is still locked in Normal mode, using the
                // same rule as checkItemLock.
                if (SaveData.instance.data.stageStars.Count + 1 < UNLOCK_BOMB_BUBBLE && WorldManager.worldMode == WorldManager.Mode.Normal)
                {
                    return;
                }

                buyNum = SaveData.instance.data.bombBubblePoint;
                this.buyButton = this.readyWindow.transform.FindChild("Panel/DragPanel/BombBubble").transform.GetComponent<BuyDiamondButton>();
                break;

            case 1:
                if (SaveData.instance.data.stageStars.Count + 1 < UNLOCK_ALL_COLOR_BUBBLE && WorldManager.worldMode == WorldManager.Mode.Normal)
                {
                    return;
                }

                buyNum = SaveData.instance.data.allColorBubblePoint;
                this.buyButton = this.readyWindow.transform.FindChild("Panel/DragPanel/AllColorBubble").transform.GetComponent<BuyDiamondButton>();
                break;

            case 2:
                if (SaveData.instance.data.stageStars.Count + 1 < UNLOCK_SAME_COLOR_BUBBLE && WorldManager.worldMode == WorldManager.Mode.Normal)
                {
                    return;
                }

                buyNum = SaveData.instance.data.sameColorBubblePoint;
                this.buyButton = this.readyWindow.transform.FindChild("Panel/DragPanel/SameColorBubble").transform.GetComponent<BuyDiamondButton>();
                break;

            case 3:
                if (SaveData.instance.data.stageStars.Count + 1 < UNLOCK_REFLECTION && WorldManager.worldMode == WorldManager.Mode.Normal)
                {
                    return;
                }

                buyNum = SaveData.instance.data.reflectionPoint;
                this.buyButton = this.readyWindow.transform.FindChild("Panel/DragPanel/Reflection").transform.GetComponent<BuyDiamondButton>();
                break;
        }

        this.checkSprite = this.buyButton.transform.FindChild("Check").gameObject;
        
        // With stock, the use flag is toggled and the check mark follows it. With none, that
        // item's buy window opens.
        if (buyNum > 0)
        {
            BubbleManager.SetItemUseFlag(itemNoInt, !BubbleManager.itemUseFlag[itemNoInt]);

            if (BubbleManager.itemUseFlag[itemNoInt])
            {
                if (!this.checkSprite.gameObject.activeSelf)
                {
                    this.checkSprite.gameObject.SetActive(true);
                }
            }
            else if (!BubbleManager.itemUseFlag[itemNoInt])
            {
                this.checkSprite.gameObject.SetActive(false);
            }
        }
        else
        {
            this.buyButton.OpenBuyWindow();
        }
    }
    
    
    //=============================================================================
    //  g ステージ 
    //=============================================================================

    /// <summary>
    /// Init ステージ 
    /// </summary>
    private void InitNextStageMotion()
    {
        // Runs only after SetNextStageMotion; the flag is cleared at once so a later Start does
        // not repeat the animation.
        if (!autoNextStageOpen)
        {
            return;
        }
        autoNextStageOpen = false;

		int stage = WorldManager.GetStageNumber ();
        // Indexes the icon by (stage - 1) % 100. For example, stage 125 gives index 24, the 25th
        // icon added, named "125". Stage 0 gives -1 and throws.
        StageIcon icon = this.stageIconsAll[(stage - 1) % 100];
        // The icon is reset to locked, with the lock shown and the stage sprite hidden, before the
        // lock animates away.
        if (icon.lockIcon.gameObject.activeSelf == false)
        {
            icon.lockIcon.gameObject.SetActive(true);
        }
        
        if (icon.sprite.gameObject.activeSelf)
        {
            icon.sprite.gameObject.SetActive(false);
        }

        if (this.animeFilter.activeSelf == false)
        {
            this.animeFilter.SetActive(true);
        }

        // After 0.5 s the lock spins 720 degrees for 1 s and shrinks to zero over 1.5 s. The
        // spin's completion calls PlayStageParticle on this object by name at 1.5 s, while the
        // shrink runs until 2 s.
        iTween.RotateTo(icon.lockIcon.gameObject, iTween.Hash(
                                                          "z", 720, 
                                                          "time", 1f, 
                                                          "delay", 0.5f,
                                                          "oncomplete", "PlayStageParticle", 
                                                          "oncompletetarget", this.gameObject
                                                          ));

        iTween.ScaleTo(icon.lockIcon.gameObject, iTween.Hash(
                                                          "x", 0, 
                                                          "y", 0, 
                                                          "z", 0, 
                                                          "time", 1.5f, 
                                                          "delay", 0.5f
                                                          ));
    }
    
    /// <summary>
    /// Play ステージ 
    /// </summary>
    private void PlayStageParticle()
    {
		// Recomputes the same icon, so the stage number must not change between
		// InitNextStageMotion and this callback.
		int stage = WorldManager.GetStageNumber ();
		StageIcon icon = this.stageIconsAll[(stage - 1) % 100];
		
        this.stageParticle.transform.localPosition = icon.transform.localPosition;
        this.stageParticle.Play();

        if (icon.sprite.gameObject.activeSelf == false)
        {
            icon.sprite.gameObject.SetActive(true);
        }
            
        // The sprite's scale is saved, set to zero, then bounced back to the saved size over 1.5
        // s. SetNextStageReadyWindow is called by name when that finishes.
        Vector3 tempScale = icon.sprite.transform.localScale;
        icon.sprite.transform.localScale = Vector3.zero;
        iTween.ScaleTo(icon.sprite.gameObject, iTween.Hash(
                                "x", tempScale.x,
                                "y", tempScale.y,
                                "z", tempScale.z,
                                "time", 1.5f,
                                "oncomplete", "SetNextStageReadyWindow",
                                "oncompletetarget", this.gameObject,
                                "easetype", iTween.EaseType.easeOutBounce ));
    }

    /// <summary>
    /// スタート 次 ス データ 
    /// </summary>
    private void SetNextStageReadyWindow()
    {
        // Last step of the chain: hides the filter, grants any unlock for this stage, then opens
        // the ready window with clearFlag false.
        if (this.animeFilter.activeSelf)
        {
            this.animeFilter.SetActive(false);
        }
        
        this.CheckUnlock();
        this.OpenReadyWindow(false);
    }
    
    /// <summary>
    /// 次 
    /// </summary>
    static public void SetNextStageMotion()
    {
        // Static so it can be called before this screen exists; the flag is read when the screen's
        // Start runs.
        autoNextStageOpen = true;
    }





	//=============================================================================
	//  アンロック 図
	//=============================================================================

	/// <summary>
	/// アンロック調整
	/// </summary>
    public void OpenUnlockWindow( string unlockItemSpriteName, string unlockItemItemName, string unlockPowerText )
    {
        // Fills the window's sprite and texts before opening it.
        unlockItemSprite.spriteName = unlockItemSpriteName;
        unlockItemName.text = unlockItemItemName;
        this.unlockPowerText.text = unlockPowerText;
        unlockWindow.Open();
    }

	/// <summary>
	/// CheckUnlock
	/// </summary>
	public void CheckUnlock()
	{
		// Unlock rewards apply only in Normal mode.
		if ( WorldManager.worldMode != WorldManager.Mode.Normal ) return;
		
		// 図解除
		int stageNum = WorldManager.GetStageNumber();
		string massage = string.Empty;
		string itemName = string.Empty;
		 
		// At stages 5, 10, 20 and 30 one item of the matching kind is added and announced. At 80
		// and 15 only a message is shown. The added items are not saved in this method.
		switch ( stageNum ) 
		{
		case UNLOCK_ALL_COLOR_BUBBLE:
			if ( MainManager.instance.GetLanguageIsJapanese( false ) ) {
				itemName = "虹バブル";
				massage = "全ての色のバブルと同じとして扱います。";
			} else {
				itemName = "AllColorBubble";
				massage = "The same as the bubble of all colors.";
			}
			SaveData.instance.data.allColorBubblePoint++;
			OpenUnlockWindow( "block_19_1", itemName, massage );
			break;					

		case UNLOCK_BOMB_BUBBLE:
			if ( MainManager.instance.GetLanguageIsJapanese( false ) ) {
				itemName = "ボムバブル";
				massage = "周りのバブルを破壊します。";
			} else {
				itemName = "BombBubble";
				massage = "Destroy the bubble around.";
			}
			SaveData.instance.data.bombBubblePoint++;
			OpenUnlockWindow( "block_18_1", itemName, massage );
			break;					

		case UNLOCK_SAME_COLOR_BUBBLE:
			if ( MainManager.instance.GetLanguageIsJapanese( false ) ) {
				itemName = "雷バブル";
				massage = "同じ色のバブルを全て破壊します。";
			} else {
				itemName = "SameColorBreakBubble";
				massage = "Destroy all bubbles of the same color.";
			}
			SaveData.instance.data.sameColorBubblePoint++;
			OpenUnlockWindow( "block_22_1", itemName, massage );
			break;

		case UNLOCK_REFLECTION:
			if ( MainManager.instance.GetLanguageIsJapanese( false ) ) {
				itemName = "反射";
				massage = "ターゲットが壁に反射するようになります";
			} else {
				itemName = "Reflection";
				massage = "Target will be to reflect on the wall.";
			}
			SaveData.instance.data.reflectionPoint++;
			OpenUnlockWindow( "reflect", itemName, massage );
			break;
			

		case 80:
			if ( MainManager.instance.GetLanguageIsJapanese( false ) ) {
				itemName = "スペシャルステージ開放！";
				massage = "クリア報酬のある\nスペシャルステージが開放されました！";
			} else {
				itemName = "Special Stage open!";
				massage = "Special stage with a \n clear reward has been unlocked!";
			}
			// The "_2" sprite suffix is chosen when GetLanguageIsJapanese(true) returns true, as
			// for the difficult-world button.
			OpenUnlockWindow( "stage_icon_2" + ( MainManager.instance.GetLanguageIsJapanese( true ) ? "_2" : "" ), itemName, massage );
			break;
			
		case 15:
			if ( MainManager.instance.GetLanguageIsJapanese( false ) ) {
				itemName = "イベントステージ開放！";
				massage = "イベントステージが開放されました！";
			} else {
				itemName = "Event Stage open!";
				massage = "Event stage has been unlocked!";
			}
			OpenUnlockWindow( "stage_icon_3" + ( MainManager.instance.GetLanguageIsJapanese( true ) ? "_2" : "" ), itemName, massage );
			break;

		}
		
		// total アイテム 解除
		NGUITools.Broadcast("Refresh");
	}
	
    
    //=============================================================================
    //  ダイアモンド  
    //=============================================================================
    
    /// <summary>
    /// ダイヤ測定
    /// </summary>
    private void InitDiamond()
    {
		// Set once at Start; unlike diamonds, the star total is not refreshed by Update.
		stageStarNum.text = WorldManager.getStageStarsNum().ToString();
    }
    
    private void UpdateDiamond()
    {
        // Rewritten every frame, so diamond purchases show without further calls.
        this.diamondNum.text = SaveData.instance.data.diamondPoint.ToString();
    }
	
	 
	private void SetRankingToStage()
	{
		// Only sets the flag on MainManager; no scene change happens here.
		MainManager.instance.stageSelectToRankingFlag = true;
	}


    //=============================================================================
    //  AsterAndGameFeat 
    //=============================================================================

    /// <summary>
    /// DchAndGameFajito
    /// </summary>
    private void InitAsterAndGameFeat()
    {
        // Ad entry 13 is read. If present, the feature is shown when Random.Range(0, 100), which
        // yields 0 to 99, is below percentage, so 30 means a 30% chance, and state01 is passed. If
        // missing, it is always shown with the value 5.
        MainManager.AdList.Ad temp = MainManager.instance.GetAdFlag(13);
        if (temp != null)
        {
            if (UnityEngine.Random.Range(0, 100) < temp.percentage)
            {
                MainManager.instance.SetAsterAndGameFeat(this.asterAndGameFeatRight, temp.state01);
            }
        }
        else
        {
            MainManager.instance.SetAsterAndGameFeat(this.asterAndGameFeatRight, 5);
        }
    }

    /// <summary>
    /// ビィーエービィーゲーム代償機能しいち
    /// </summary>
    public void HideAsterAndGameFeat()
    {
        // Hides the right-hand ad object shown by InitAsterAndGameFeat.
        this.asterAndGameFeatRight.SetActive(false);
    }

}
