/*
 * One row in the gift list: GiftWinodw clones it and fills its labels plus the id, type, element
 * id and volume fields, and a click here claims that present. OnClick sends the claim request and
 * greys the row at once, while the reward is added to save data only when the server reply
 * succeeds.
 */
using UnityEngine;
using ObveZa.MonoBehaviour.WWW.Json;

public class GiftIndex : MonoBehaviour 
{
	public UILabel textLabel;
	public UILabel insertTimeLabel;

	public UILabel getTimeLabel;
	public UILabel getCountLabel;

	public UISprite icon;
	public UISprite background;

	public TouchMessage getButton;
	
	/// <summary>
	/// Sent to the server as present_id; presentType is cast to BuyButton.Category to choose the
	/// reward in GetGiftSuccess.
	/// </summary>
	public int id;
	public int presentType;
	public int elementId;
	public int elementVolume;
	public int isPending;

	JsonOperation jsonOperation;

	void Start()
	{
		if(getButton != null)
		{
			UILabel label = getButton.GetComponentInChildren<UILabel>();
			if(label != null)
			{
				label.text = !MainManager.instance.GetLanguageIsJapanese() ? "Get" : "もらう";
			}
		}
	}

	void Update () 
	{
		
	}

	/// <summary>
	/// Hide runs right after the request starts, so the button is gone before any reply; with no
	/// failure callback, a failed request leaves the row greyed and no reward added.
	/// </summary>
	void OnClick()
	{
		GetGift();

		Hide();
	}

	void GetGift()
	{
		jsonOperation = JsonManager.Create("https://lb2.bubblegame.example/bubble4web/rest/user/requestPresentItem",
		                                   new System.Action(GetGiftSuccess),
		                                   "device_id", Global.deviceId,
		                                   "present_id", id.ToString());
		
		jsonOperation.Start();
	}

	void GetGiftSuccess()
	{
		// A presentType with no case here changes nothing.
		switch ((BuyButton.Category)presentType) 
		{
		case BuyButton.Category.StarBubble:
			SaveData.instance.data.starBubblePoint += elementVolume;
			break;
		case BuyButton.Category.LifeLimitPlus:
			// LifeLimitPlus raises both the maximum and the current chance count by the same
			// volume.
			SaveData.instance.data.chanceMax += elementVolume;
			SaveData.instance.data.chancePoint += elementVolume;
			break;
		case BuyButton.Category.BombBubble:
			SaveData.instance.data.bombBubblePoint += elementVolume;
			break;
		case BuyButton.Category.AllColorBubble:
			SaveData.instance.data.allColorBubblePoint += elementVolume;
			break;
		case BuyButton.Category.SameColorBubble:
			SaveData.instance.data.sameColorBubblePoint += elementVolume;
			break;
		case BuyButton.Category.ContinueTicket:
			SaveData.instance.data.continuePoint += elementVolume;
			break;
		case BuyButton.Category.LifeUp:
			SaveData.instance.data.chancePoint += elementVolume;
			break;
		case BuyButton.Category.StageUnlock:
			int i;
			// Saves stages 1 through elementVolume with elementId and writes elementId into the
			// list, overwriting entry i-1 or appending when the list is shorter; with volume 3 and
			// one existing entry, entry 0 is overwritten and two are appended.
			for(i = 1; i <= elementVolume; i++)
			{
				SaveData.instance.StageSave(0, i, elementId);
				if(SaveData.instance.data.stageStars.Count < i)
				{
					SaveData.instance.data.stageStars.Add(elementId);
				}
				else
				{
					SaveData.instance.data.stageStars[i - 1] = elementId;
				}
			}
			// The world mode is set before the current scene reloads so the reload opens that
			// mode.
			WorldManager.worldMode = WorldManager.Mode.Normal;
			SceneManager.instance.Load(Application.loadedLevelName);
			break;
		case BuyButton.Category.DifficultStageUnlock:
			for(i = 1; i <= elementVolume; i++)
			{
				SaveData.instance.StageSave(1, i, elementId);
				if(SaveData.instance.stageStarsData.difficult.Count < i)
				{
					SaveData.instance.stageStarsData.difficult.Add(elementId);
				}
				else
				{
					SaveData.instance.stageStarsData.difficult[i - 1] = elementId;
				}
			}
			WorldManager.worldMode = WorldManager.Mode.Difficult;
			SceneManager.instance.Load(Application.loadedLevelName);
			break;
		case BuyButton.Category.Diamond_1:
			SaveData.instance.data.diamondPoint += elementVolume;
			break;
		case BuyButton.Category.WednesdayEventStageUnlock:
			for(i = 1; i <= elementVolume; i++)
				{
					SaveData.instance.StageSave(2, i, elementId);
					if(SaveData.instance.stageStarsData.wednesday.Count < i)
					{
						SaveData.instance.stageStarsData.wednesday.Add(elementId);
					}
					else
					{
						SaveData.instance.stageStarsData.wednesday[i - 1] = elementId;
					}
				}
			WorldManager.worldMode = WorldManager.Mode.Wednesday;
			SceneManager.instance.Load(Application.loadedLevelName);
			break;
		}
	}

	/// <summary>
	/// Greys icon and background to half brightness with full alpha and destroys the claim button;
	/// GiftWinodw also uses it for every history row.
	/// </summary>
	public void Hide()
	{
		icon.color = new Color(0.5f, 0.5f, 0.5f, 1f);
		background.color = new Color(0.5f, 0.5f, 0.5f, 1f);
		Destroy(getButton.gameObject);
	}
}
