/*
 * Shows a daily login-bonus panel when a server check says a bonus is due. Start hides the panel
 * and its Filter, resets the logo, initialises the window and sends a JSON request. If the reply
 * has bonus_flg equal to 1, InitLoginBonus updates the saved login counters, fills the labels,
 * lays out a grid of boxes cloned from bonusBase and grants the item in today's slot. Open then
 * shows the panel and starts a logo fade. Update raises the logo alpha each frame; when it reaches
 * 1, the window opens and the reward particle appears if a real item was granted.
 */
using UnityEngine;
using System.Collections.Generic;
using ObveZa.MonoBehaviour.WWW.Json;

public class LoginBonus : MonoBehaviour
{
	private const string totalText1Jp = "通算ログイン";
	private const string totalText2Jp = "日目";
	private const string totalText1En = "Day ";
	private const string totalText2En = " total login.";
	private const string continueText1Jp = "連続ログイン";
	private const string continueText2Jp = "日目";
	private const string continueText1En = "Day ";
	private const string continueText2En = " consecutive login.";

	/// <summary>
	/// Shape of the check response: bonus_flg of 1 means a bonus is due now, and is_renzoku of 1
	/// means the login streak continues rather than restarting.
	/// </summary>
	[System.Serializable]
	public class LoginBonusFlag
	{
		public int bonus_flg = 0;
		public int is_renzoku = 0;
		public bool eof = false;
	}

	/// <summary>
	/// Each item's numeric value is also its index into spriteItemNames, so None (0) maps to an
	/// empty name, and InitLoginBonus hides its icon instead.
	/// </summary>
	public enum Items
	{
		None,		// アイテムなし
		Heart,		// ハート
		Continue,	// コンティニュー
		Diamond,	// ダイヤ
	}


	/// <summary>
	/// ログインボーナスのタイトル
	/// </summary>
	public UISprite loginBonusLogo;
	public bool loginBonusLogoFade = false;

	/// <summary>
	/// ログインボーナスのウィンドウ
	/// </summary>
	public Window window;

	public GameObject Filter;

	/// <summary>
	/// 通算ログインのラベル
	/// </summary>
	public UILabel totalLabel;

	/// <summary>
	/// 連続ログインのラベル
	/// </summary>
	public UILabel continueLabel;

	private LoginBonusFlag loginBonusFlag = null;
	private JsonOperation loginBonusOperation = null;
	private int bonusFlag = 0;			// ボーナス付与フラグ
	private int continueFlag = 0;		// 連続ログインフラグ
	/// <summary>
	/// Found under Window/BonusParticle by InitLoginBonus, and only shown when the fade ends.
	/// </summary>
	private GameObject particle;

	/// <summary>
	/// ログインボーナスアイテムの雛形
	/// </summary>
	public GameObject bonusBase;

	/// <summary>
	/// ログインボーナスのアイテムのオフセット
	/// </summary>
	public Vector3 offsetPos;

	/// <summary>
	/// ログインボーナスアイテムのY配置数
	/// </summary>
	public int bonusTotalY;

	/// <summary>
	/// ログインボーナスオブジェクトリスト
	/// </summary>
	private List<GameObject> bonusList = new List<GameObject>();

	/// <summary>
	/// SpriteのアイテムIDとSprite名
	/// </summary>
	private List<string> spriteItemNames = new List<string>
	{
		{ "" }, { "life" }, { "ball" }, { "diamond" }
	};

	/// <summary>
	/// 連続ログインの日数
	/// </summary>
	public int ContinuDay;

	private Vector3 pos;

	/// <summary>
	/// Set in InitLoginBonus when today's slot holds anything but None; it decides whether
	/// ResultFadeFinish shows the particle.
	/// </summary>
	private bool particleFlag;

	/// <summary>
	/// Reward for each slot, read row by row across the grid; the streak day wraps around its
	/// Count.
	/// </summary>
	public List<Items> items;

	void Awake()
	{
		
	}

	// Use this for initialization
	void Start()
	{
		// 開く動作の初期化
		InitOpenAnimation();
	}
	
	// Update is called once per frame
	void Update()
	{
		// 開く動作の更新処理
		UpdateOpenAnimation();
	}

	/// <summary>
	/// 開く動作の初期化
	/// </summary>
	public void InitOpenAnimation()
	{
		// ゲームオブジェクトが見えていたら
		if (gameObject.activeSelf == true)
		{
			// Starts hidden so nothing appears unless the server reports a bonus.
			gameObject.SetActive(false);
			Filter.gameObject.SetActive(false);
		}

		// 結果ロゴの透明度を0にする
		loginBonusLogo.alpha = 0.0f;

		// フェード処理を終了する
		loginBonusLogoFade = false;

		//
		// ログインボーナスのウィンドウの初期化
		//
		window.Init();

		// Parameters are passed as alternating name and value pairs; the country code is
		// lowercased before sending.
		loginBonusOperation = JsonManager.Create("https://lb2.example/bubble4web/rest/user/checkUtil", LoginBonusFlagSuccess, LoginBonusFlaggFailure, new string[]{
			"device_id", Global.deviceId,
			"country_code", Global.country.ToLower()
		});

		// The request runs asynchronously, and one of the two callbacks fires later.
		loginBonusOperation.Start();
	}

	/// <summary>
	/// 開く動作の更新処理
	/// </summary>
	void UpdateOpenAnimation()
	{
		// 処理中でなかったら
		if (loginBonusLogoFade == false)
		{
			return;
		}

		// 透明度を上げる
		loginBonusLogo.alpha += Time.deltaTime;

		// アルファが1.0以上になったら
		if (loginBonusLogo.color.a >= 1.0f)
		{
			// フェード処理を終了する
			loginBonusLogoFade = false;

			ResultFadeFinish();

		}
	}

	void LoginBonusFlagSuccess()
	{
		loginBonusFlag = loginBonusOperation.GetJson<LoginBonusFlag>();

		bonusFlag = loginBonusFlag.bonus_flg;
		continueFlag = loginBonusFlag.is_renzoku;

		// Any value other than 1 leaves the panel hidden.
		if (bonusFlag == 1)
		{
			// InitLoginBonus must come first: it finds the particle and sets particleFlag, and
			// ResultFadeFinish reads both when the fade that Open starts has finished.
			InitLoginBonus();
			Open();

			// The daily ad counter is reset on each day a bonus is granted.
			SaveData.instance.data.unityAdsDaily = 0;
		}
	}
	
	void LoginBonusFlaggFailure()
	{
	}


	/// <summary>
	/// 開いて行く動作を開始する
	/// </summary>
	public void Open()
	{
		// 開いて行く動作中なら
		if (loginBonusLogoFade == true)
		{
			return;
		}

		// フェード処理を開始する
		loginBonusLogoFade = true;

		// ゲームオブジェクトが見えてなかったら
		if (gameObject.activeSelf == false)
		{
			gameObject.SetActive(true);
		}
		if (Filter.gameObject.activeSelf == false)
		{
				Filter.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// フェード終了時にコールする
	/// </summary>
	private void ResultFadeFinish()
	{
		// ウィンドウを開く
		window.Open();

		if (particle.activeSelf == false && particleFlag == true)
		{
			particle.SetActive(true);
		}
	}

	public void InitLoginBonus()
	{
		int itemIndex = 0;
		// Columns per row, by integer division: with 7 items and bonusTotalY of 2 this is 3, so
		// only 6 boxes are built and the seventh item gets no box.
		int countHorizontal = items.Count / bonusTotalY;

		particleFlag = false;

		//
		// ログインボーナスデータセーブ
		//

		if (continueFlag == 1)
		{
			SaveData.instance.data.continueLoginTotal++;
			ContinuDay = SaveData.instance.data.continueLoginTotal;
		}
		else
		{
			SaveData.instance.data.continueLoginTotal = 1;
			ContinuDay = 1;
		}
		SaveData.instance.data.totalLoginDay++;

		if (MainManager.instance.GetLanguageIsJapanese(false))
		{
			continueLabel.text = continueText1Jp + SaveData.instance.data.continueLoginTotal.ToString() + continueText2Jp;
			totalLabel.text = totalText1Jp + SaveData.instance.data.totalLoginDay.ToString() + totalText2Jp;
		}
		else
		{
			continueLabel.text = continueText1En + SaveData.instance.data.continueLoginTotal.ToString() + continueText2En;
			totalLabel.text = totalText1En + SaveData.instance.data.totalLoginDay.ToString() + totalText2En;
		}

		particle = transform.FindChild("Window").gameObject.transform.FindChild("BonusParticle").gameObject;

		for (int j = 0; j < bonusTotalY; j++)
		{
			for (int k = 0; k < countHorizontal; k++)
			{
				// 箱を追加
				bonusList.Add(Instantiate(bonusBase) as GameObject);

				// インデックスを設定
				itemIndex = (k + (j * countHorizontal));

				// ポジションを修正する
				pos = Vector3.zero;
				// Columns are centred on the template's x: with 3 columns, k minus floor(1.5)
				// gives -1, 0 and 1 times offsetPos.x; with 4 columns it gives -2 to 1.
				pos.x = (float)(offsetPos.x * (k - System.Math.Floor(countHorizontal/2.0f))) + bonusBase.transform.localPosition.x;
				// The sign flip puts row 0 highest: with 2 rows, j minus 1 gives -1 and 0, which
				// become +offsetPos.y and 0.
				pos.y = (float)(offsetPos.y * -(j - System.Math.Floor(bonusTotalY/2.0f))) + bonusBase.transform.localPosition.y;
				pos.z = offsetPos.z;

				bonusList[itemIndex].transform.parent           = bonusBase.transform.parent;
				bonusList[itemIndex].transform.localScale       = bonusBase.transform.localScale;
				bonusList[itemIndex].transform.localRotation    = bonusBase.transform.localRotation;
				bonusList[itemIndex].transform.localPosition    = pos;
				bonusList[itemIndex].name = "bonus_" + k + "_" + j;

				GameObject icon = bonusList[itemIndex].transform.FindChild("BonusIcon").gameObject;

				// 未回収
			    if (itemIndex > ((ContinuDay-1) % items.Count))
			    {
					GameObject filter = bonusList[itemIndex].transform.FindChild("BonusFilter").gameObject;
			        GameObject check = bonusList[itemIndex].transform.FindChild("BonusCheck").gameObject;

			        if (filter.activeSelf)
			            filter.SetActive(false);

			        if (check.activeSelf)
			        {
			            check.SetActive(false);
			        }

					Destroy(icon.gameObject.GetComponent<BreathMove>());
			    }
				// 回収対象
				else if (itemIndex == ((ContinuDay-1) % items.Count))
				{
					GameObject filter = bonusList[itemIndex].transform.FindChild("BonusFilter").gameObject;
					GameObject check = bonusList[itemIndex].transform.FindChild("BonusCheck").gameObject;

					if(filter.activeSelf)
						filter.SetActive(false);

					if(check.activeSelf)
					{
						check.SetActive(false);
					}

					GameObject frame = bonusList[itemIndex].transform.FindChild("BonusFrame").gameObject;

					frame.GetComponent<UISprite>().spriteName = "login_bonus_frame_2";

					// ログインボーナス受け取りパーティクルを箱の正面に移動する
					pos = bonusList[itemIndex].transform.localPosition;
					// Pulling z to -100 draws the particle in front of the box.
					pos.z = -100.0f;
					particle.transform.localPosition = pos;

					presentBonus(items[itemIndex]);
					if(items[itemIndex] != Items.None)
						particleFlag = true;
					
				}
				// すでに回収済み
				else
				{
					Destroy(icon.gameObject.GetComponent<BreathMove>());
				}


				// None hides the icon; other items take their sprite name from spriteItemNames by
				// enum value.
				if (itemIndex < items.Count)
				{
					if(items[itemIndex] == 0)
					{
						 if(icon.activeSelf)
							icon.SetActive(false);
					}
					else
					{
						if(icon.activeSelf == false)
							icon.SetActive(true);

						icon.GetComponent<UISprite>().spriteName = spriteItemNames[(int)items[itemIndex]];
					}
				}
			}
		}

		// テンプレにしていたオブジェクトを非表示
		if (bonusBase.activeSelf == true)
			bonusBase.SetActive(false);
	}

	/// <summary>
	/// close
	/// </summary>
	void close()
	{
		if (gameObject.activeSelf == true)
			gameObject.SetActive(false);
		if (Filter.gameObject.activeSelf == true)
		{
				Filter.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Adds one to the matching counter in SaveData.instance.data, and None grants nothing. The
	/// counters reach the database on the next SaveData.Save.
	/// </summary>
	private void presentBonus(LoginBonus.Items item)
	{
		switch (item)
		{
		case LoginBonus.Items.Continue:
			SaveData.instance.data.continuePoint++;
			break;
		case LoginBonus.Items.Heart:
			SaveData.instance.data.chancePoint++;
			break;
		case LoginBonus.Items.Diamond:
			SaveData.instance.data.diamondPoint++;
			break;
		}

	}

}
