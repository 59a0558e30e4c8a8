using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Result popup. The logo fades in, then the window opens, and stars appear one per starDiray
/// seconds up to the stage's star total.
/// </summary>
public class ResultWindow : MonoBehaviour
{
	/// <summary>
	/// 得点
	/// </summary>
	public Score score;
	
	/// <summary>
	/// ゲームオーバーのロゴ
	/// </summary>
	public UISprite resultLogo;
	public bool resultLogoFade = false;
	
	/// <summary>
	/// ランキングが送信中かどうか
	/// </summary>
	public bool rankingSendFlag = false;
	
	/// <summary>
	/// ゲームオーバーのウィンドウ
	/// </summary>
	public Window window;

	public GameObject Filter;

	/// <summary>
	/// リトライボタン
	/// </summary>
	public TouchMessage retryButton;
	public UISprite retryLogo;
	
	/// <summary>
	/// 星の雛形
	/// </summary>
	public GameObject starBase;
	public GameObject starWaku;

	public StageModeManager stageManager;

	private Vector3 pos;
	
	/// <summary>
	/// 星のディレイタイム
	/// </summary>
	public float starDiray;
	
	/// <summary>
	/// パーティクルのディレイタイム
	/// </summary>
	public float particleDiray;
	
	/// <summary>
	/// 星のタイマー
	/// </summary>
	private float starTimer;
	private float wakuTimer;
	
	/// <summary>
	/// 現在の星の数
	/// </summary>
	private int starCount;
	
	/// <summary>
	/// 星用リスト
	/// </summary>
	private List<GameObject> startList = new List<GameObject>();
	
	// Use this for initialization
	void Awake()
	{
	   // 開く動作の初期化
		InitOpenAnimation();
	}
	
	// Use this for initialization
	void Start()
	{
		// エースと広告の初期化
		InitAsterAndGameFeat();
	}
	
	// Update is called once per frame
	void Update()
	{
	  // 開く動作の更新処理
		UpdateOpenAnimation();
		
		UpdateStar();
	}
	
	/// <summary>
	/// 開く動作の初期化
	/// </summary>
	public void InitOpenAnimation()
	{
		// ゲームオブジェクトが見えていたら
		if (gameObject.activeSelf == true)
		{
			gameObject.SetActive(false);

		    // The filter is hidden only when the object was active.
		    Filter.gameObject.SetActive(false);
		}

		// 結果ロゴの透明度を0にする
		resultLogo.alpha = 0.0f;
		
		// フェード処理を終了する
		resultLogoFade = false;
		
		//
		//ゲームオーバーのウィンドウの初期化
		// 
		window.Init();
		
	}
	
	/// <summary>
	/// エースと広告の初期化
	/// </summary>
	void InitAsterAndGameFeat()
	{
	}
	
	/// <summary>
	/// 開く動作の更新処理
	/// </summary>
	void UpdateOpenAnimation()
	{
		// 処理中でなかったら
		if (resultLogoFade == false)
		{
			return;
		}
		
		// 透明度を上げる
		resultLogo.alpha += Time.deltaTime;
		
		// アルファが1.0以上になったら
		if (resultLogo.color.a >= 1.0f)
		{
		// フェード処理を終了する
			resultLogoFade = false;
			
			ResultFadeFinish();
			
			return;
		}
	}
	
	/// <summary>
	/// 開いて行く動作を開始する
	/// </summary>
	public void Open()
	{
	  // 開いて行く動作中なら
		if (resultLogoFade == true)
		{
			return;
		}
		
		// フェード処理を開始する
		resultLogoFade = true;
		
		// ゲームオブジェクトが見えてなかったら
		if (gameObject.activeSelf == false)
		{
			gameObject.SetActive(true);
		}
		
		if (Filter.gameObject.activeSelf == false)
		{
				Filter.gameObject.SetActive(true);
		}
		
		// Shown on every Open, before the fade finishes.
		MainManager.instance.OpenInformationDialog((int)DialogNumber.NoChanceMessage);
	}
	
	/// <summary>
	/// フェード終了時にコールする
	/// </summary>
	void ResultFadeFinish()
	{
		// ウィンドウを開く
		window.Open();
	}
	
	/// <summary>
	/// Call this before any star appears, because UpdateStar indexes startList. Each call replaces
	/// the clones with three new hidden ones and resets the delay to one second.
	/// </summary>
	public void InitStar()
	{
		// タイマーを初期化
		starTimer = 0;

		// 星のカウンターを初期化
		starCount = 0;

		// 星のディレイを設定
		starDiray = 1.0f;


		// すでに表示されていたら非表示にする
		if (starBase.activeSelf == true)
		{
			// Hidden before cloning so the clones start hidden and appear one by one.
			starBase.SetActive(false);
		}

		if (starWaku.activeSelf == true)
		{
			starWaku.SetActive(false);
		}
		
		foreach (GameObject star in startList)
		{
			Destroy(star);
		}
		startList.Clear();

		// 星の数を設定
		for (int i = 0; i < 3; i++)
		{
			startList.Add(Instantiate(starBase) as GameObject);
			pos = starBase.transform.localPosition;
			// Mirrors the template across x: a template at x 120 gives 120, 0 and -120.
			pos.x = pos.x * (1 - i);
			startList[i].transform.parent           = starBase.transform.parent;
			startList[i].transform.localScale       = starBase.transform.localScale;
			startList[i].transform.localRotation    = starBase.transform.localRotation;
			startList[i].transform.localPosition    = pos;
			startList[i].name = "star_" + (i + 1);
		}
	}

	//星の更新処理
	void UpdateStar()
	{
		//獲得した星をまだ全部表示していなかったら
		if (starCount < stageManager.starTotal)
		{

			// タイマーを進める
			starTimer += Time.deltaTime;

			// 星の表示時間に達したら
			if (starTimer > starDiray)
			{
				// ゲームオブジェクトが見えてなかったら
				if (startList[starCount].activeSelf == false)
				{
					// starTotal must not exceed 3, the number of clones.
					startList[starCount].SetActive(true);
				}

				// 音がミュート以外なら
				if (SaveData.instance.data.muteFlag == false)
				{
					// Each star needs an AudioSource on itself or on a child.
					startList[starCount].GetComponentInChildren<AudioSource>().Play();
				}

				// 星のカウンターを進める
				starCount++;

				// タイマーを初期化
				starTimer = 0.0f;
			}
		}

		// The frame appears once after one delay, independent of the star count.
		if(starWaku.activeSelf == false)
		{
			// タイマーを進める
			wakuTimer += Time.deltaTime;
			
			// 星の表示時間に達したら
			if (wakuTimer > starDiray)
			{
				starWaku.SetActive(true);
			}
		}
	}
	
}
