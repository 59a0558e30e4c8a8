/*
 * Turns a stage-select icon into the button for one stage. Init first derives the stage number
 * from the icon's GameObject name and the loaded scene name. It then uses the saved star list to
 * decide whether the stage is unlocked and cleared, and finally shows its stars. The three steps
 * must run in that order, because InitLock and InitStar read stageIndex and InitStar also reads
 * unlockFlag. Unlocked icons route taps through TouchMessage to LoadStage, which stores the stage
 * number in WorldManager and asks StageSelectManager to open its ready window.
 */
using UnityEngine;
using ObveZa.Android.Analytics;

public class StageIcon : MonoBehaviour {

    /// <summary>
    /// Stage number shown on the icon. The saved stars for this stage sit at index stageIndex - 1
    /// of WorldManager's star list.
    /// </summary>
    private int stageIndex = 0;

    public UISprite num1;
    public UISprite num2;
    public UISprite num3;
    public UISprite num4;

    public UISprite sprite;

    public GameObject lockIcon;

    private bool clearFlag = false;

    public GameObject lockObject;

    public UISprite star1;
    public UISprite star2;
    public UISprite star3;
    
	// Use this for initialization
	private void Start () {
	
	}

    public void Init()
    {
        InitStageIndex();
        InitLock();
        InitStar();
    }

	// Update is called once per frame
	private void Update () {
	}

    /// <summary>
    /// TouchMessage calls this method by name, using the string set in InitLock, so renaming it
    /// breaks the tap. The first StageSelectManager found in the scene opens the ready window, and
    /// clearFlag tells it whether this stage was already cleared.
    /// </summary>
    private void LoadStage()
    {
        WorldManager.SetStageNumber(stageIndex);
        var ssm = (StageSelectManager)FindObjectOfType(typeof(StageSelectManager));
        ssm.OpenReadyWindow(clearFlag);
    }

    private void InitStageIndex()
    {
        string worldNumber_s = Application.loadedLevelName.Replace("StageSelect", string.Empty);
        // int.Parse throws a FormatException if the icon name or the scene-name suffix is not
        // numeric. For example, if stageIconTotal were 20, icon "5" in scene "StageSelect002"
        // would give 5 + 2 * 20 = 45.
        stageIndex = int.Parse(name) + int.Parse(worldNumber_s) * StageSelectManager.stageIconTotal;


        // Centres however many digits are used: one digit at x = 0, two digits at -12 and 12,
        // three at -25, 0 and 25. Four or more digits keep their scene positions. num1 is always
        // the ones digit.
        if (stageIndex < 10)
        {
            num4.gameObject.SetActive(false);
            num3.gameObject.SetActive(false);
            num2.gameObject.SetActive(false);
            num1.gameObject.transform.localPosition = new Vector3(0, num1.transform.localPosition.y, num1.transform.localPosition.z);
        }
        else if (stageIndex < 100)
        {
            num4.gameObject.SetActive(false);
            num3.gameObject.SetActive(false);
            num2.gameObject.transform.localPosition = new Vector3(-12, num1.transform.localPosition.y, num1.transform.localPosition.z);
            num1.gameObject.transform.localPosition = new Vector3(12, num1.transform.localPosition.y, num1.transform.localPosition.z);
        }
        else if (stageIndex < 1000)
        {
            num4.gameObject.SetActive(false);
            num3.gameObject.transform.localPosition = new Vector3(-25, num1.transform.localPosition.y, num1.transform.localPosition.z);
            num2.gameObject.transform.localPosition = new Vector3(0, num1.transform.localPosition.y, num1.transform.localPosition.z);
            num1.gameObject.transform.localPosition = new Vector3(25, num1.transform.localPosition.y, num1.transform.localPosition.z);
        }

        // Every digit sprite gets a name, even hidden ones. For example, 347 sets num3 to "num_3",
        // num2 to "num_4" and num1 to "num_7".
        num4.spriteName = "num_" + (stageIndex / 1000 % 10);
        num3.spriteName = "num_" + (stageIndex / 100 % 10);
        num2.spriteName = "num_" + (stageIndex / 10 % 10);
        num1.spriteName = "num_" + (stageIndex / 1 % 10);


        if (WorldManager.worldMode == WorldManager.Mode.Normal)
        {
            // In Normal mode the frame cycles through four variants per 100 stages: stages 1–100
            // use frame_6_1, stages 101–200 use frame_6_2, and stage 401 wraps back to frame_6_1.
            // Stage 0 also gives frame_6_1, because (0 - 1) / 100 truncates to 0.
            sprite.spriteName = "frame_6_" + ((((stageIndex - 1) / 100) % 4) + 1);
            lockIcon.GetComponent<UISprite>().spriteName = "frame_6_lock";
        }
        else if (WorldManager.worldMode == WorldManager.Mode.Difficult)
        {
            // In Difficult mode InitLock may later replace this frame with frame_6_6 once the
            // stage is cleared.
            sprite.spriteName = "frame_6_5";
            lockIcon.GetComponent<UISprite>().spriteName = "frame_6_lock2";
        }
        else if (WorldManager.worldMode == WorldManager.Mode.Wednesday || WorldManager.worldMode == WorldManager.Mode.Event1)
        {
            sprite.spriteName = "frame_6_7";
            lockIcon.GetComponent<UISprite>().spriteName = "frame_6_lock3";
        }

    }

    /// <summary>
    /// Set by InitLock and read by InitStar. It can only be turned on from within this class.
    /// </summary>
    public bool unlockFlag { get; private set; }

    private void InitLock()
    {
        var sList = WorldManager.GetStageStars();
        var sCount = WorldManager.GetStageStarsCount();
        // This local hides the component's own name inside this method, so the analytics label
        // uses WorldManager's stage name rather than the icon name.
        var name = WorldManager.GetStageName();

        //1面は常にアンロック
        unlockFlag |= (stageIndex == 1);

        //1つ前のデータが存在して、既にクリアしていたらアンロック
        if ((stageIndex - 1) - 1 >= 0 && (stageIndex - 1) - 1 < sCount)
        {
            // This is a plain assignment, so when the previous stage's entry exists it alone
            // decides the lock. For stage 5 it checks sList[3], which holds stage 4's stars. Stage
            // 1 fails the bounds test, so its earlier true value stays.
            unlockFlag = sList[(stageIndex - 1) - 1] > 0;
        }

        //クリア判定
        clearFlag = false;

        // A stage counts as cleared when its own entry has at least one star; for stage 5 that is
        // sList[4]. Stages beyond the saved list stay uncleared.
        if ((stageIndex - 1) >= 0 && (stageIndex - 1) < sCount)
        {
            clearFlag = sList[(stageIndex - 1)] > 0;
        }

        if (unlockFlag)
        {
            //鍵を消す
            if (lockIcon.activeSelf) {
                lockIcon.SetActive(false);
            }

            //神のアイコンを差し替え
            if ( WorldManager.worldMode == WorldManager.Mode.Difficult )
            {
                if (clearFlag)
                {
                    sprite.spriteName = "frame_6_6";
                }
                else
                {
                    sprite.spriteName = "frame_6_5";
                }
            }

            //タッチでステージを読み込む
            TouchMessage touchMessage = GetComponent<TouchMessage>();
            // Reuses slot 0 rather than adding a new one, so calling Init again keeps a single
            // target.
            if (touchMessage.sendObjects.Count <= 0)
            {
                touchMessage.sendObjects.Add(new TouchMessage.SendObject());
            }
            touchMessage.sendObjects[0].sendObject = gameObject;
            touchMessage.sendObjects[0].methodName = "LoadStage";

            //ボタンの計測
            AnalyticsButton analyticsButton = gameObject.AddComponent<AnalyticsButton>();
            // The "000" format pads the number to three digits, so stage 7 is labelled with the
            // stage name followed by "007".
            analyticsButton.label = name + stageIndex.ToString("000");
            analyticsButton.category = "StageSelect";
            analyticsButton.action = "Click";

        }
        else
        {
            if (!lockIcon.activeSelf)
            {
                lockIcon.SetActive(true);
            }

            TouchMessage message = GetComponent<TouchMessage>();
            // Removing the TouchMessage means a locked icon no longer forwards taps to LoadStage.
            Destroy(message);
        }

        // lockObject is active exactly when the stage is cleared and inactive otherwise.
        if (clearFlag)
        {
            if (!lockObject.activeSelf)
            {
                lockObject.SetActive(true);
            }
        }
        else
        {
            if (lockObject.activeSelf)
            {
                lockObject.SetActive(false);
            }

        }
    }

    public int starTotal { get; private set; }

    private void InitStar()
    {

        var sList = WorldManager.GetStageStars();
        var sCount = WorldManager.GetStageStarsCount();

        // When the list has no entry for this stage, starTotal keeps its previous value, which is
        // 0 on the first call.
        if ((stageIndex - 1) < sCount)
        {
            starTotal = sList[(stageIndex - 1)];
        }

        if (unlockFlag)
        {
            // Stars fill cumulatively: a total of 2 lights star1 and star2, and star3 keeps its
            // scene sprite.
            if (starTotal >= 1)
            {
                star1.spriteName = "star_1";
            }
            if (starTotal >= 2)
            {
                star2.spriteName = "star_1";
            }
            if (starTotal >= 3)
            {
                star3.spriteName = "star_1";
            }
        }
        else
        {
            // A locked icon shows neither stars nor its stage number; only the lock icon remains.
            star1.gameObject.SetActive(false);
            star2.gameObject.SetActive(false);
            star3.gameObject.SetActive(false);
            num4.gameObject.SetActive(false);
            num3.gameObject.SetActive(false);
            num2.gameObject.SetActive(false);
            num1.gameObject.SetActive(false);
        }

    }
}
