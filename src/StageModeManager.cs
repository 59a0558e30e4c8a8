/*
 * Runs one stage of the bubble game on top of GameManager. It counts remaining touches and, once
 * bubbleManager's diamondNum reaches zero, awards 1 to 3 stars according to the touches left. It
 * then saves the stars, reports the result to the game server and advances WorldManager to the
 * next stage. Running out of touches, or bubbleManager's ballUnderMaxFlag, instead offers a
 * continue or shows game over. Endless mode also submits the score once and inserts it into a
 * local ranking kept in descending order. The static firstClearFlag, set by SaveStarData, makes
 * Retry and StageBack return to stage select after a new furthest clear.
 */
using UnityEngine;
using System.Collections.Generic;
using ObveZa.Android.Analytics;
using ObveZa.MonoBehaviour.WWW.Json;

public class StageModeManager : GameManager {

    //星3つもらえる指標bubble数
    public const int STAR_3_NUM = 8;

    //星2つもらえる指標bubble数
    public const int STAR_2_NUM = 5;

    //Message1
    private const string message1Jp = "コンティニューしますか？";
    private const string message1En = "Do you want to continue?";

    //Message2
    private const string message2Jp = "本当に終わりますか？";
    private const string message2En = "Do you really over?";

    //Message3
    private const string message3Jp = "バブルを8個増やしますか？";
    private const string message3En = "Do you increase 8 bubble?";

    //Message4
    private const string message4Jp = "ブレイクバブルを使用しますか？";
    private const string message4En = "Use the break bubble?";

    //StageReward条件ステージ数
    private const int StageRewardStart = 15;

    //StageReward発見確率
    private const int StageRewardParcent = 5;
    
    //エンドレスプレイ
    public bool endlessFlag = false;

    //サーバーへスコア送信
    private bool sendScoreFlag = false;

    //１回でも次ステージに進んだ場合はTrue
    private static bool firstClearFlag;
    
    //スターゲージ
    public StarGauge starGauge1,starGauge2,starGauge3;

    //プレイ時間
    private float playTime = 0;

    //リザルト表示されてるかどうか
    [HideInInspector]
    public bool resultFlag = false;

    //獲得したスター数
    [HideInInspector]
    public int starTotal = 0;

    //クリアバブルA
    public GameObject clearBubbleA;

    //クリアバブルAの残り数表示
    public UILabel clearBubbleARestLabel;

    //合計バブル数
    public int restTouchTotal = 0;

    //残りバブル数表示ラベル
    public UILabel  restTouchLabel;

    //残りバブル数
    private int restTouchValue;

    //デバック用のStageNo 
    public int debugStageNo = 0;

    //キャンペーンタグ取得用AnalyticsObject
    public AnalyticsPageView analyticsPageView;

    //戻るボタン
    public List<TouchMessage> backButtons;

    //ステージの数字表示
    public UILabel stageNumberText;


    //コンティニュー回数
    private int continueCount = 0;

    //コンティニューウィンドウ
    public MessageWindow continueWindow;

    //カウントダウン
    public CountDown countDown;

    //コンティニュー券購入画面
    public BillingControllerCustom continueTicketBuyButton;

    //ライフ購入画面
    public BuyDiamondButton lifePointBuyButton;

    //続けるYESボタン
    public UISprite continueYesButton;

    //続けるNOボタン
    public UISprite continueNoButton;

    //スターバブル購入ボタン
    public BuyDiamondButton starBubbleBuyButton;

    //スターバブルウィンドウ
    public MessageWindow starBubbleWindow;

    //ギア回転
    public GearSetting gearSetting;


    //ショップウィンドウ
    public MessageWindow shopWindow;

    //ライフ表示ラベルリスト
    public List<UILabel> shopLifeList;

    //コンティニュー表示ラベルリスト
    public List<UILabel> shopContinueList;

    //スターバブル表示ラベルリスト
    public List<UILabel> shopStarBubbleList;

    //ライフ限界値表示ラベルリスト
    public List<UILabel> shopLifeLimitPlusList;

    //ダイヤ表示ラベルリスト
    public List<UILabel> shopDiamondList;

    //ダイヤショップウィンドウ
    public MessageWindow diamondShopWindow;

    //アイテムゲットウィンドウ
    public MessageWindow itemGetWindow;

    //アイテムゲットウィンドウロゴ
    public UISprite itemGetLogo;

    //ミッションウィンドウ
    public MessageWindow rewardWindow;

    //UnityAdsボタン
    public UnityAdsButtonStage rewardButton;
    
    /// <summary>
    /// Each entry's Send runs once per clear in CheckResult, after saving and reporting and before
    /// the result window opens.
    /// </summary>
    public List<CallMethod> clearCallMethodList = new List<CallMethod>();

    private bool movePlusFlug = false;

    /// <summary>
    /// PlayPlusOneAnimation shows this label and moves it; PlayPlusOneAnimationEnd hides it again.
    /// </summary>
    public GameObject plusOneLabel;


    private void Awake()
    {
        // Awake runs before Start, so the analytics page name is set before any other stage setup.
        InitAnalytics();
        InitAdmob();

        //エンドレス時にラストのステージにチャレンジすると扉が出ないへの暫定対応
        if ( endlessFlag )
        {
            // A stage number of 0 or less would leave endless play without a real stage, so it
            // starts at stage 1.
            if (StageData.stageNumber <= 0)
            {
                StageData.stageNumber = 1;
            }

            WorldManager.worldMode = WorldManager.Mode.Normal;
        }

        // Called on every stage load, before Start.
        MainManager.instance.AllSpriteTranslationJapanese();

    }
    // Use this for initialization
    void Start () {
        // Order matters here: InitRestTouch must run before InitStageGauge, because the third
        // gauge segment is sized from restTouchTotal.
        Init();
        InitRestTouch();
        InitBackButton();
        InitStageNumber();
        InitResult();
        resultWindow.InitStar();
        InitStageGauge();
        // Opens this information dialog at the start of every stage.
        MainManager.instance.OpenInformationDialog((int)DialogNumber.NoChanceMessage);
        MissionFinish();
    }
	
	// Update is called once per frame
	void Update () {
        // Runs GameManager's per-frame work before this stage's own checks.
        base.Update();
        UpdateTimer();
        UpdateClearBubble();
        UpdateStageGauge();
        UpdateShop();
        // Runs last, so a window opened earlier in this frame already pauses bubbles in the same
        // frame.
        UpdateBubbleManager();
	}

    private void UpdateBubbleManager()
    {
        // This method only ever pauses. Resuming happens in Continue, BuyStop and OpenGameOver, so
        // bubbles stay stopped every frame while either window is open.
        if ( continueWindow.openFlag || starBubbleWindow.openFlag )
        {
            bubbleManager.stopFlag = true;
        }
    }

    private void UpdateTimer()
    {
        // Counts all frame time, including time spent with windows open. Reports truncate it to
        // whole seconds.
        playTime += Time.deltaTime;
    }

    private void InitResult()
    {
        // Resets the continue window to its default closed state with the continue question text.
        continueWindow.openFlag = false;
        continueWindow.text = (MainManager.instance.GetLanguageIsJapanese(false)) ? message1Jp : message1En;
    }

    /// <summary>
    /// Decides the end of the stage. A clear (diamondNum 0 or less) is tested before failure, so
    /// clearing with the last touch still counts as a clear. Both branches require the result
    /// window to be hidden and resultFlag to be false, so each outcome fires once until Continue
    /// resets resultFlag.
    /// </summary>
    private void CheckResult()
    {
        if (bubbleManager.diamondNum <= 0 && !resultWindow.gameObject.activeSelf && !resultFlag)
        {

            // Marks the result window as a clear result and pauses bubbles before stars are
            // counted.
            resultWindow.rankingSendFlag = false;
            resultWindow.resultLogo = clearLogo;
            bubbleManager.stopFlag = true;
            starTotal = 0;

            // Stars come from the touches left: 8 or more give 3, 5 to 7 give 2, and 0 to 4 give
            // 1. For example, 6 touches left give 2 stars.
            if (restTouch >= STAR_3_NUM)
            {
                starTotal = 3;
            }
            else if (restTouch >= STAR_2_NUM)
            {
                starTotal = 2;
            }
            else
            {
                starTotal = 1;
            }

            //ステージ情報保存
            var stageStarList = WorldManager.GetStageStars();
            var stageStarsCount = WorldManager.GetStageStarsCount();
            var stageNumber = WorldManager.GetStageNumber();
            var stageTotal = WorldManager.GetStageTotal();
            var worldNumber = WorldManager.GetWorldNumber();

            // Outside endless mode every clear is saved and reported. In endless mode only the
            // final stage's score is sent, at most once.
            if (!endlessFlag)
            {
                //インパクトポイント＆データ加算
                SaveData.instance.data.chancePoint++;

                if (stageNumber >= 0)
                {
                    //クリアしたステージを保存
                    if (stageNumber > stageStarsCount || starTotal > stageStarList[stageNumber - 1])
                    {
                        // Writes the stars when the stage is past the saved list or beats its
                        // stored value. For example, a stored 2 replaced by a new 3 is saved, but
                        // a stored 3 is never lowered by a 2.
                        SaveStarData(stageNumber, starTotal);
                    }
                }

                // Reports a clear (category "4") with the stage number in server form, the stars,
                // the whole seconds played, the touches left and the touch total.
                var json = JsonManager.Create("https://lb2.bubblegame.example/bubble4web/rest/history/insertUserAction",
                    "device_id", Global.deviceId,
                    "action_state01", WorldManager.GetStageNumberAsServer().ToString(),
                    "action_state02", starTotal.ToString(),
                    "action_state03", ((int)playTime).ToString(),
                    "user_state01", restTouch.ToString(),//バブル残り数
                    "user_state02", restTouchTotal.ToString(),//バブル合計数
                    "action_category", "4",//消化ステージ
                    "app_ver", "2"
                    );

                // The request is started but its response is not checked here.
                json.Start();
            }
            else if (!sendScoreFlag)
            {
                // In endless mode the score goes to the server and the local ranking only when the
                // last stage is cleared. sendScoreFlag is set in both cases, so the check runs
                // once per stage load.
                if (stageNumber == stageTotal)
                {
                    //得点送信
                    var json = JsonManager.Create("https://lb2.bubblegame.example/bubble4web/rest/battle/insertUserScore",
                    "device_id", Global.deviceId,
                    "user_value01", Score.currentValueTotal.ToString(),
                    "user_value02", stageNumber.ToString());

                    json.Start();

                    var rankDataList = SaveData.instance.data.localScoreList;
                    bool insertFlag = false;

                    // Keeps the local ranking in descending order by inserting before the first
                    // entry with fewer points, so a tie lands after existing equal scores. For
                    // example, 500 into [900, 500, 300] gives [900, 500, 500, 300].
                    for (int i = 0; i < rankDataList.Count; i++)
                    {
                        if (rankDataList[i].point < score.currentValue)
                        {
                            rankDataList.Insert(i, new RankingManager.RankList.Rank());
                            rankDataList[i].countryCode = Global.country;
                            rankDataList[i].point = score.currentValue;
                            rankDataList[i].userName = SaveData.instance.data.userName;
                            rankDataList[i].insertTime = System.DateTime.Now.ToString();
                            insertFlag = true;
                            break;
                        }
                    }
                    
                    //挿入されなかったらリストの末尾に追加
                    if (!insertFlag)
                    {
                        // Reached when the list is empty or every entry has at least as many
                        // points, so the new score goes last.
                        rankDataList.Add(new RankingManager.RankList.Rank());
                        rankDataList[rankDataList.Count - 1].countryCode = Global.country;
                        rankDataList[rankDataList.Count - 1].point = score.currentValue;
                        rankDataList[rankDataList.Count - 1].userName = SaveData.instance.data.userName;
                        rankDataList[rankDataList.Count - 1].insertTime = System.DateTime.Now.ToString();

                    }


                    SaveData.instance.SaveScore(score.currentValue);
                }

                sendScoreFlag = true;


            }

            for (int i = 0; i < clearCallMethodList.Count; ++i)
            {
                clearCallMethodList[i].Send();
            }

            //次へボタン処理
            if (stageNumber != stageTotal)
            {
                // Not the last stage: the retry button is switched to its next-stage mode, its
                // logo is swapped for the player's language, and WorldManager moves to the
                // following stage.
                resultWindow.retryButton.nextSceneSame = true;

                if (MainManager.instance.GetLanguageIsJapanese(true))
                {
                    resultWindow.retryLogo.spriteName = "logo_20_jp";
                }
                else
                {
                    resultWindow.retryLogo.spriteName = "logo_20";
                }


                // Uses the stage number before it is incremented, so clearing stage 100 raises the
                // world number and moves to stage 101.
                if ((stageNumber % 100) == 0)
                {
                    worldNumber = WorldManager.GetWorldNumber() + 1;
                    WorldManager.SetWorldNumber(worldNumber);
                }

                stageNumber = WorldManager.GetStageNumber() + 1;
                WorldManager.SetStageNumber(stageNumber);
            }
            else
            {
                // At the last stage only endless mode advances, taking the stage number one past
                // the total.
                if (endlessFlag)
                {
                    stageNumber = WorldManager.GetStageNumber() + 1;
                    WorldManager.SetStageNumber(stageNumber);
                }
            }

            // Activates the result window only if needed, then always opens it.
            if (!resultWindow.gameObject.activeSelf)
            {
                resultWindow.gameObject.SetActive(true);
            }

            resultWindow.Open();

            // Prevents this branch from running again until Continue clears the flag.
            resultFlag = true;
        }
        else if (restTouch <= 0 || bubbleManager.ballUnderMaxFlag)
        {
            // Failure: either no touches remain or bubbleManager reports ballUnderMaxFlag.
            if (!resultWindow.gameObject.activeSelf && !resultFlag)
            {
                starTotal = 0;

                //コンティニュー確認ウィンドウ表示
                {

                    // Only running out of touches offers a continue, with a countdown. The
                    // ballUnderMaxFlag case goes straight to the game-over result.
                    if (!bubbleManager.ballUnderMaxFlag)
                    {
                        //コンティニューボタン差し替え
                        if (MainManager.instance.GetLanguageIsJapanese(true))
                        {
                            continueYesButton.spriteName = "logo_1_jp";
                            continueNoButton.spriteName = "logo_31_jp";
                        }
                        else
                        {
                            continueYesButton.spriteName = "logo_1";
                            continueNoButton.spriteName = "logo_31";
                        }

                        continueWindow.openFlag = true;

                        countDown.Init();
                    }
                    else
                    {
                        OpenGameOver();
                    }

                    

                    // Pausing and setting resultFlag stop this branch from re-entering while the
                    // continue window or the result is showing.
                    bubbleManager.stopFlag = true;
                    resultFlag = true;

                }

                //ステージ情報保存
                var stageStarList = WorldManager.GetStageStars();
                var stageStarsCount = WorldManager.GetStageStarsCount();
                var stageNumber = WorldManager.GetStageNumber();
                var stageTotal = WorldManager.GetStageTotal();
                var worldNumber = WorldManager.GetWorldNumber();


                if (!endlessFlag)
                {
                    // Reports a failed stage (category "5") with 0 stars and the same time and
                    // touch fields as a clear.
                    JsonOperation json = JsonManager.Create("https://lb2.bubblegame.example/bubble4web/rest/history/insertUserAction",
                    "device_id", Global.deviceId,
                    "action_state01", WorldManager.GetStageNumberAsServer().ToString(),
                    "action_state02", 0.ToString(),
                    "action_state03", ((int)playTime).ToString(),
                    "user_state01", restTouch.ToString(),
                    "user_state02", restTouchTotal.ToString(),
                    "action_category", "5",//ゲームオーバーステージ
                    "app_ver", "2"
                    );

                    json.Start();

                }
                else if (!sendScoreFlag)
                {
                    //得点送信
                    var json = JsonManager.Create("https://lb2.bubblegame.example/bubble4web/rest/battle/insertUserScore",
                    "device_id", Global.deviceId,
                    "user_value01", Score.currentValueTotal.ToString(),
                    "user_value02", stageNumber.ToString());

                    // Unlike the clear path, endless failure submits the score at any stage, again
                    // only once because of sendScoreFlag.
                    json.Start();


                    //ランキングリスト取得

                    var rankDataList = SaveData.instance.data.localScoreList;
                    bool insertFlag = false;


                    // Uses the same descending insert as the clear path.
                    for (int i = 0; i < rankDataList.Count; i++)
                    {
                        if (rankDataList[i].point < score.currentValue)
                        {
                            rankDataList.Insert(i, new RankingManager.RankList.Rank());
                            rankDataList[i].countryCode = Global.country;
                            rankDataList[i].point = score.currentValue;
                            rankDataList[i].userName = SaveData.instance.data.userName;
                            rankDataList[i].insertTime = System.DateTime.Now.ToString();
                            insertFlag = true;
                            break;
                        }
                    }

                    //挿入されなかったらリストの末尾に追加
                    if (!insertFlag)
                    {
                        rankDataList.Add(new RankingManager.RankList.Rank());
                        rankDataList[rankDataList.Count - 1].countryCode = Global.country;
                        rankDataList[rankDataList.Count - 1].point = score.currentValue;
                        rankDataList[rankDataList.Count - 1].userName = SaveData.instance.data.userName;
                        rankDataList[rankDataList.Count - 1].insertTime = System.DateTime.Now.ToString();
                    }

                    SaveData.instance.SaveScore(score.currentValue);
                    sendScoreFlag = true;
                }


            }
        }

        // 5 equals STAR_2_NUM. The call repeats on every run of CheckResult while exactly five
        // touches remain.
        if (restTouch == 5)
        {
            bubbleManager.SetBubble5Left();
        }
    }

    /// <summary>
    /// Shows the game-over result while the stage is still failed. If touches have been restored
    /// and no ball is under the limit, it only closes the continue window and resumes play through
    /// BuyStop.
    /// </summary>
    private void OpenGameOver()
    {
        if (restTouch <= 0 || bubbleManager.ballUnderMaxFlag)
        {
            resultWindow.rankingSendFlag = false;
            resultWindow.resultLogo = gameOverLogo;
            if (!resultWindow.gameObject.activeSelf)
            {
                resultWindow.gameObject.SetActive(true);
            }

            resultWindow.Open();

            continueWindow.openFlag = false;
        }
        else
        {
            BuyStop();
            continueWindow.openFlag = false;
        }


        // The item chance applies only outside endless mode and only when touches ran out, not for
        // a ball under the limit.
        if (!endlessFlag && restTouch <= 0)
        {
            CheckItemGet();
        }
       
    }

    private void UpdateClearBubble()
    {
        // Negative counts are shown as 0.
        clearBubbleARestLabel.text = (bubbleManager.diamondNum <= 0) ? 0.ToString() : bubbleManager.diamondNum.ToString();

        // Only ever activates the object; nothing here hides it again.
        if (bubbleManager.diamondNum > 0 && !clearBubbleA.activeSelf)
        {
            clearBubbleA.SetActive(true);
        }
    }

    /// <summary>
    /// Builds a fresh star list from the saved one, writes stars at index stageNumber - 1, and
    /// hands the result to WorldManager. This method is static so it can be used without a stage
    /// manager instance.
    /// </summary>
    public static void SaveStarData(int stageNumber,int starTotal)
    {
        var stageStarList = WorldManager.GetStageStars();
        var stageStarsCount = WorldManager.GetStageStarsCount();
        var stageTotal = WorldManager.GetStageTotal();

        //1回でも次ステージに進んだ場合はTrue
        firstClearFlag = false;

        //firstClear初期化
        if (stageNumber - 1 == stageStarList.Count)
        {
            // firstClearFlag is set only for a new furthest stage that is not the last. With a
            // total of 300, a first clear of stage 10 (list count 9) gives 10 < 300, which is
            // true. Stage 300 gives 300 < 300, which is false.
            if (stageStarList.Count + 1 < stageTotal)
            {
               firstClearFlag = true;
            }

            //ステージがコンティニュー専用だった場合はコンティニューポイント加算
            if (WorldManager.worldMode == WorldManager.Mode.Difficult)
            {
                // A first clear in Difficult mode also grants one continue point.
                SaveData.instance.data.continuePoint++;

            }

        }

        var stageStarListData = new List<int>();

        // The loop copies each entry and replaces, or appends, index stageNumber - 1. [3, 2] with
        // stage 3 and 1 star becomes [3, 2, 1], and [3, 1] with stage 2 and 3 stars becomes [3,
        // 3]. A stage more than one past the end ends the loop first, so only the existing entries
        // are written.
        for (int i = 0; (i == (stageNumber - 1)) || (i < stageStarList.Count); i++)
        {
            if ( i == (stageNumber - 1))
            {
                stageStarListData.Add(starTotal);
            }
            else if( i < stageStarList.Count)
            { 
                stageStarListData.Add(stageStarList[i]);
            }
        }

        //ステージ情報保存
        WorldManager.SaveStarData(stageStarListData, stageNumber, starTotal);
    }

    /// <summary>
    /// Every assignment, including decrements and continues, refreshes restTouchLabel.
    /// </summary>
    public int restTouch
    {
        get { return restTouchValue; }
        set
        {
            restTouchValue = value;
            restTouchLabel.text = (restTouchValue).ToString();
        
        }
    }

    private void InitRestTouch()
    {
        var stageStarList = WorldManager.GetStageStars();
        var stageStarsCount = WorldManager.GetStageStarsCount();
        var stageNumber = WorldManager.GetStageNumber();
        var stageTotal = WorldManager.GetStageTotal();
        var worldNumber = WorldManager.GetWorldNumber();

        // A stage number of 0 or less starts with no touches and a total of zero.
        if (stageNumber <= 0)
        {
            restTouchTotal = 0;
            restTouch = 0;
        }
        else
        {
            //現在のステージをクリアに必要な数
            restTouchTotal = WorldManager.GetRestTouchTotal(stageNumber);

            //試投可能数を最大値で初期化
            restTouch = restTouchTotal;
        }
    }

    private void UpdateRestTouch()
    {
    }

    private void RestTouchDecrement()
    {
        // Goes through the restTouch setter, so the label updates too.
        restTouch -= 1;
    }


    private void InitAnalytics()
    {
        var stageNumber = WorldManager.GetStageNumber();
        // Pads to three digits, so stage 7 becomes page "Stage007".
        analyticsPageView.page = "Stage" + WorldManager.GetStageNumberAsServer().ToString("000");
    }

    private void InitAdmob()
    {
    }

    private void InitBackButton()
    {
        var stageNumber = WorldManager.GetStageNumber();

        for (int i = 0; i < backButtons.Count; i++)
        {
            if (endlessFlag)
            {
                backButtons[i].nextSceneName = "ModeSelect";
            }
            else
            {
                // Chooses the stage-select scene for this stage's world. This reverses StageIcon's
                // numbering: if stageIconTotal were 20, stage 45 would give (45 - 1) / 20 = 2,
                // which is "StageSelect002".
                backButtons[i].nextSceneName = "StageSelect" + ((stageNumber - 1) / StageSelectManager.stageIconTotal).ToString("000");
            }
        }
    }

    /// <summary>
    /// Needs at least one life (chancePoint) in both modes; otherwise it opens the life purchase
    /// window. Endless retries reload "Endless" without spending a life. Normal retries spend one
    /// life, unless a new furthest stage was just cleared, in which case they return to stage
    /// select instead.
    /// </summary>
    private void Retry()
    {

        if (endlessFlag)
        {
            if (SaveData.instance.data.chancePoint > 0)
            {
                SceneManager.instance.Load("Endless");

                //ステージ増加処理で一応最大値処理をしているがたまに次ステージに進めないのでもう一度判定
                if (StageData.stageNumber == (StageData.stageTotal + 1))
                {
                    Score.currentValueTotal = 0;
                    score.currentValue = 0;
                    StageData.stageNumber = 1;
                }

            }
            else
            {
                lifePointBuyButton.OpenBuyWindow();
            }
        }
        else
        {
            if (SaveData.instance.data.chancePoint > 0)
            {

                if (firstClearFlag)
                {
                    // Clears the static flag so that only the first exit after a new clear plays
                    // the next-stage motion.
                    firstClearFlag = false;
                    StageSelectManager.SetNextStageMotion();
                    SceneManager.instance.Load("StageSelect000");
                }
                else
                {
                    SaveData.instance.data.chancePoint--;
                    SceneManager.instance.Load("Stage");
                }
            }
            else
            {
                lifePointBuyButton.OpenBuyWindow();
            }
        }
    }

    /// <summary>
    /// Normal mode always returns to StageSelect000 here, unlike the back buttons, which pick the
    /// stage's own world scene.
    /// </summary>
    private void StageBack()
    {

        if (endlessFlag)
        {
            SceneManager.instance.Load("ModeSelect");
        }
        else
        {
            if (firstClearFlag)
            {
                firstClearFlag = false;
                StageSelectManager.SetNextStageMotion();
            }


            SceneManager.instance.Load("StageSelect000");
        }
    }

    private void InitStageNumber()
    {
        var stageNumber = WorldManager.GetStageNumber();

        // Shows the plain stage number from WorldManager, not the server form used in reports.
        stageNumberText.text = stageNumber.ToString();
    }
    private void BuySccessContinueTicket()
    {
        // Adds one continue ticket and saves immediately.
        SaveData.instance.data.continuePoint++;
        SaveData.instance.Save();
    }


    //コンティニュー
    private void Continue()
    {
        
        // Spends one continue point, adds STAR_3_NUM (8) touches and unpauses. Clearing resultFlag
        // lets CheckResult detect the next clear or failure. With no continue points left, it
        // starts the ticket purchase instead.
        if (SaveData.instance.data.continuePoint > 0)
        {
            SaveData.instance.data.continuePoint--;

            restTouch += STAR_3_NUM;

            resultWindow.InitOpenAnimation();
            bubbleManager.stopFlag = false;
            bubbleManager.continueFlag = true;
            resultFlag = false;

            //コンティニュー回数加算
            continueCount++;

            //ウィンドウ系の初期化
            continueWindow.openFlag = false;
            continueWindow.text = (MainManager.instance.GetLanguageIsJapanese(false)) ? message1Jp : message1En;

            // Runs after the touches are added, so the gauges can refill across segment
            // boundaries.
            ContinueStarGauge();

            // restTouch - STAR_3_NUM is the count before the 8 were added, and continuePoint + 1
            // is the ticket count before spending.
            BuyDiamondWindow.SendUserItemsData(
                 (int)BuyDiamondWindow.UserItemsCategories.連続挑戦包み,//目的
                 (int)BuyDiamondWindow.ItemMove.連続挑戦包み, //消費区分
                 WorldManager.GetStageNumberAsServer(),//ステージ(stageNo)
                 restTouch - STAR_3_NUM,//スコア(会話開始直前の試投数)
                 SaveData.instance.data.continuePoint + 1,//獲得数or消費数
                 SaveData.instance.data.continuePoint,//残数
                 0,//-
                 SaveData.instance.data.diamondPoint,//保有diaあるダイヤ数
                 SaveData.instance.data.diamondPoint//会話開始直前の所有Diamond数をセット

                 );

        }
        else
        {
            continueTicketBuyButton.OnClickExecuteOnCode();
        }


    }


    private void OpenContinueTicketBuyWindow()
    {
    }

    private void OpenLifePointBuyWindow()
    {
        lifePointBuyButton.OpenBuyWindow();
    }

    private void BuySuccessLifePoint()
    {
        // A life purchase adds 5 lives and saves.
        SaveData.instance.data.chancePoint += 5;
        SaveData.instance.Save();
    }

    /// <summary>
    /// Pauses play and stops the countdown. It then reuses the continue window with different
    /// button logos and the question about adding 8 bubbles.
    /// </summary>
    private void OnClickBubblePlusButton()
    {
        bubbleManager.stopFlag = true;
        countDown.End();
        continueWindow.openFlag = true;

        //ボタン差し替え
        if (MainManager.instance.GetLanguageIsJapanese(true))
        {
            continueYesButton.spriteName = "logo_28_jp";
            continueNoButton.spriteName = "logo_29_jp";
        }
        else
        {
            continueYesButton.spriteName = "logo_28";
            continueNoButton.spriteName = "logo_29";
        }

        continueWindow.text = (MainManager.instance.GetLanguageIsJapanese(false)) ? message3Jp : message3En;
    }

    private void OnClickStarBubbleButton()
    {
        // Does nothing while a star bubble is already active.
        if (bubbleManager.starBubbleFlag)
        {
            return;
        }


        bubbleManager.stopFlag = true;
        starBubbleWindow.openFlag = true;
        starBubbleWindow.text = (MainManager.instance.GetLanguageIsJapanese(false)) ? message4Jp : message4En;
    }

    private void UseStarBubble()
    {
        // Spends one star bubble, activates it, resumes play and reports the counts before and
        // after. With none left, it opens the star bubble purchase window.
        if (SaveData.instance.data.starBubblePoint > 0)
        {
            SaveData.instance.data.starBubblePoint--;
            bubbleManager.SetStarBubble();
            BuyStop();
            starBubbleWindow.openFlag = false;
            BuyDiamondWindow.SendUserItemsData(
                (int)BuyDiamondWindow.UserItemsCategories.スターボール,
                (int)BuyDiamondWindow.ItemMove.スターボール,
                WorldManager.GetStageNumberAsServer(),
                restTouch,
                SaveData.instance.data.starBubblePoint+1,
                SaveData.instance.data.starBubblePoint,
                0,
                SaveData.instance.data.diamondPoint,
                SaveData.instance.data.diamondPoint
                );
        }
        else
        {
            starBubbleBuyButton.OpenBuyWindow();
        }
    }

    private void CloseStarBubbleWindow()
    {
        BuyStop();
        starBubbleWindow.openFlag = false;
    }

    private void BuySuccessStarBubble()
    {
        // A star bubble purchase adds 3 and saves.
        SaveData.instance.data.starBubblePoint += 3;
        SaveData.instance.Save();
    }

    private void OpenStarBubbleBuyWindow()
    {
        starBubbleBuyButton.OpenBuyWindow();
    }

    private void OnClickShopButton()
    {
        // Pauses bubbles before the shop step.
        bubbleManager.stopFlag = true;
        OpenContinueTicketBuyWindow();
    }

    private void InitStageGauge()
    {
        // Splits the touch bar into three segments: STAR_2_NUM (5), then STAR_3_NUM - STAR_2_NUM
        // (3), then the rest. For example, a total of 20 gives segments of 5, 3 and 12.
        starGauge1.setBubble(STAR_2_NUM);
        starGauge2.setBubble(STAR_3_NUM - STAR_2_NUM);
        starGauge3.setBubble(restTouchTotal - STAR_3_NUM);
    }
    private void UpdateStageGauge()
    {
        // Updates only the segment that holds the current count: 10 touches set gauge 3 to 2, 6
        // set gauge 2 to 1, and 3 set gauge 1 to 3.
        if (restTouch >= STAR_3_NUM)
        {
            starGauge3.updateBubble(restTouch - STAR_3_NUM);
        }
        else if (restTouch >= STAR_2_NUM)
        {
            starGauge2.updateBubble(restTouch - STAR_2_NUM);
        }
        else
        {
            starGauge1.updateBubble(restTouch);
        }
    }

    private void ContinueStarGauge()
    {

        // A continue can cross several boundaries at once, so every segment the new count reaches
        // is refilled. Going from 0 to 8 touches sets gauge 3 to 0, gauge 2 to 3 and gauge 1 to 8.
        if (restTouch >= STAR_3_NUM)
        {
            starGauge3.continueBubble(restTouch - STAR_3_NUM);
        }

        if (restTouch >= STAR_2_NUM)
        {
            starGauge2.continueBubble(restTouch - STAR_2_NUM);
        }

        starGauge1.continueBubble(restTouch);

    }

    public void BuyStop()
    {
        // Resumes bubbles and sets continueFlag, the same pair Continue sets.
        bubbleManager.stopFlag = false;
        bubbleManager.continueFlag = true;
    }

    private void OpenGearSetting()
    {
        // gearSetting.Open's return value decides the state: true stops the gears, false resumes
        // them and sets continueFlag.
        if (gearSetting.Open())
        {
            bubbleManager.stopGearFlag = true;
        }
        else
        {
            bubbleManager.stopGearFlag = false;
            bubbleManager.continueFlag = true;
        }
    }

    private void OpenShopWindow()
    {
        shopWindow.openFlag = true;
        // Stop comes from GameManager and pauses the stage while the shop is open.
        Stop();
    }

    private void OpenDiamondShopWindow()
    {
        diamondShopWindow.openFlag = true;
    }

    /// <summary>
    /// Refreshes every shop label each frame, so purchases and spending show at once.
    /// </summary>
    private void UpdateShop()
    {
        for ( int i = 0; i < shopLifeList.Count; i++)
        {
            shopLifeList[i].text = "x" + SaveData.instance.data.chancePoint;
        }

        for (int i = 0; i < shopContinueList.Count; i++)
        {
            shopContinueList[i].text = "x" + SaveData.instance.data.continuePoint;
        }

        for (int i = 0; i < shopStarBubbleList.Count; i++)
        {
            shopStarBubbleList[i].text = "x" + SaveData.instance.data.starBubblePoint;
        }

        for (int i = 0; i < shopLifeLimitPlusList.Count; i++)
        {
            shopLifeLimitPlusList[i].text = "x" + SaveData.instance.data.chanceMax;
        }

        for (int i = 0; i < shopDiamondList.Count; i++)
        {
            shopDiamondList[i].text = SaveData.instance.data.diamondPoint.ToString();
        }

    }

    public void OpenItemGetWindow(string getItemSpriteName,string getItemItemName,string getPowerText)
    {
        // The item window must have children named GetItemSprite, GetItemName and GetPowerText;
        // FindChild returns null for a missing name.
        itemGetWindow.transform.FindChild("GetItemSprite").GetComponent<UISprite>().spriteName = getItemSpriteName;
        itemGetWindow.transform.FindChild("GetItemName").GetComponent<UILabel>().text  = getItemItemName;
        itemGetWindow.transform.FindChild("GetPowerText").GetComponent<UILabel>().text = getPowerText;
        itemGetWindow.Open();
    }

    public void CheckItemGet()
    {
        // Random.Range with int bounds returns 0 to 99, so only 0 and 1 pass: a 2% chance.
        if (Random.Range(0, 100) >= 2)
        {
            return;
        }

        string getItemItemName = string.Empty;
        string getPowerText = string.Empty;

        if (MainManager.instance.GetLanguageIsJapanese(false))
        {
            getItemItemName = "[FF0000]アイテム[FFFFFF]発見";
            getPowerText = "[2255FF]オーブ";
        }
        else
        {
            getItemItemName = "[FF0000]Items [FFFFFF]found";
            getPowerText = "[2255FF]Orb";
        }

        if (MainManager.instance.GetLanguageIsJapanese(true))
        {
            itemGetLogo.spriteName = "logo_33_jp";
        }
        else
        {
            itemGetLogo.spriteName = "logo_33";
        }

        OpenItemGetWindow("diamond", getItemItemName, getPowerText);
        // Sends "Refresh" to every active object so that other displays can update.
        NGUITools.Broadcast("Refresh");
    }

    private void GetDiamond()
    {
        // Adds one diamond and reports the count before and after the gain.
        SaveData.instance.data.diamondPoint++;

        BuyDiamondWindow.SendUserItemsData(
            (int)BuyDiamondWindow.UserItemsCategories.未発見アイテム,
            (int)BuyDiamondWindow.ItemMove.未発見アイテム_Diamond,
            WorldManager.GetStageNumberAsServer(),
            1,
            SaveData.instance.data.diamondPoint-1,
            SaveData.instance.data.diamondPoint,
            0,
            0,
            0
            );
    }

    public void MissionFinish()
    {
        // From stage 15 onward there is a 5% chance (values 0 to 4 of 0 to 99) to open the reward
        // window and pause the stage.
        if (WorldManager.GetStageNumber() >= StageRewardStart)
        {
            if (Random.Range(0, 100) < StageRewardParcent)
            {
                rewardWindow.Open();
                Stop();
            }
        }
    }

    public void PlayPlusOneAnimation()
    {
        plusOneLabel.SetActive(true);

        // Moves the label linearly to local y = 50 over 0.8 seconds. iTween then calls
        // PlayPlusOneAnimationEnd by name on this object, so that method must keep its name.
        iTween.MoveTo(
        plusOneLabel,
        iTween.Hash(
        "y", 50f,

        //トランスフォームは座標系の値をつかう
        "islocal", true,
        //再生時間
        "time", 0.8f,

        //easetype をlinearにすると等速
        "easetype", iTween.EaseType.linear,

        //アニメーション終了時、PlayPlusOneAnimationEnd()を実行する
        "oncompletetarget", gameObject,
        "oncomplete", "PlayPlusOneAnimationEnd"
        )
        );
    }

    public void PlayPlusOneAnimationEnd()
    {
        plusOneLabel.SetActive(false);
    }

}
