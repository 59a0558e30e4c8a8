/*
 * Drives the settings panel. Start picks label sprites for the current language and sets the
 * language check marks. Update refreshes the sound and notification check marks every frame from
 * SaveData. The toggle and setter methods change SaveData flags or PlayerPrefs language keys, then
 * refresh the matching marks. While settingLogoFade is true, each check-mark update method returns
 * at once, so the marks stay as they are.
 */
using UnityEngine;

public class Setting : MonoBehaviour {

	public UISprite settingLogo;
	public bool settingLogoFade = false;
	
	public MessageWindow window;
	
	public GameObject Filter;
	public UISprite notificationLabel;
	public UISprite soundLabel;
	public UISprite languageLabel;
	public UISprite buttonLanguageLabel;
	
	public UISprite SoundCheckSprite;
	public UISprite NotificationCheckSprite;
	
	public UISprite	LanguageJpCheckSprite;
	public UISprite	LanguageEnCheckSprite;
	
	public UISprite	ButtonLanguageJpCheckSprite;
	public UISprite	ButtonLanguageEnCheckSprite;

	private void Awake() {
	}
	
	// Use this for initialization
	private void Start () {
		InitSetting();
		InitLanguage();
		InitButtonLanguage();
	}
	
	private void InitSetting() {
		
		// Each label has two sprites, chosen by the text-language setting. SetJpLanguage and
		// SetEnLanguage rerun this method so the labels switch sets.
		notificationLabel.spriteName = (MainManager.instance.GetLanguageIsJapanese(false) ? "tx_setting_5" : "tx_setting_3") ;
		soundLabel.spriteName = (MainManager.instance.GetLanguageIsJapanese(false) ? "tx_setting_4" : "tx_setting_2") ;
		languageLabel.spriteName = (MainManager.instance.GetLanguageIsJapanese(false) ? "tx_setting_7" : "tx_setting_6") ;
		buttonLanguageLabel.spriteName = (MainManager.instance.GetLanguageIsJapanese(false) ? "tx_setting_9" : "tx_setting_8") ;
	}
	
	// Update is called once per frame
	private void Update () {
		// Because this runs every frame, changes made elsewhere to muteFlag or notificationFlag
		// appear on the next frame. The activeSelf checks mean SetActive is called only when the
		// state differs.
		MuteButtonSpriteUpdate();
		NotificationSpriteUpdate();
	}

	#region mute

	private void InitMute() {
		MuteButtonSpriteUpdate();
	}
	
	private void ToggleMute() {
		SaveData.instance.data.muteFlag = !SaveData.instance.data.muteFlag;
		MuteButtonSpriteUpdate();
		
		// Music follows the new flag: unmuted plays MainManager.bgm, and muted stops it.
		if(!SaveData.instance.data.muteFlag) {
			MainManager.bgm.Play();
		} else {
			MainManager.bgm.Stop();
		}
	}
	
	private void MuteButtonSpriteUpdate() {
		if( settingLogoFade ) return;
		
		// The sound check mark is shown while muteFlag is false, that is, while sound is on.
		if( !SaveData.instance.data.muteFlag ){
			if( SoundCheckSprite.gameObject.activeSelf != true ){
					SoundCheckSprite.gameObject.SetActive(true) ;
			}
		}else{
			if( SoundCheckSprite.gameObject.activeSelf == true ){
					SoundCheckSprite.gameObject.SetActive(false) ;
			}
		}
	}
	
	#endregion
	
	#region Notification
	private void InitNotification() {
		NotificationSpriteUpdate();
	}
	
	private void ToggleNotification() {
		SaveData.instance.data.notificationFlag = !SaveData.instance.data.notificationFlag;
		NotificationSpriteUpdate();
	}
	
	private void NotificationSpriteUpdate() {
		if( settingLogoFade ) return;
		
		// The notification check mark is shown while notificationFlag is false and hidden while it
		// is true.
		if( !SaveData.instance.data.notificationFlag ){
			if( NotificationCheckSprite.gameObject.activeSelf != true ){
					NotificationCheckSprite.gameObject.SetActive(true) ;
			}
		}else{
			if( NotificationCheckSprite.gameObject.activeSelf == true ){
					NotificationCheckSprite.gameObject.SetActive(false) ;
			}
		}
		
	}
	
	#endregion

	#region Language
	
	private void InitLanguage() {
		LanguageSpriteUpdate();
	}
	
	private void SetJpLanguage() {
		// Returns early if Japanese is already set, so selecting it again neither rewrites
		// PlayerPrefs nor retranslates the sprites.
		if(MainManager.instance.GetLanguageIsJapanese(false)) {
			return;//変更拒否
		}
		
		PlayerPrefs.SetInt(MainManager.settingLanguageKey, MainManager.languageJapanese);
		MainManager.instance.AllSpriteTranslationJapanese();
		InitSetting();
		LanguageSpriteUpdate();
	}
	
	private void SetEnLanguage() {
		if(!MainManager.instance.GetLanguageIsJapanese(false)) {
			return;//変更拒否
		}
		
		PlayerPrefs.SetInt(MainManager.settingLanguageKey, MainManager.languageEnglish);
		MainManager.instance.AllSpriteTranslationEnglish();
		InitSetting();
		LanguageSpriteUpdate();
	}
	
	private void LanguageSpriteUpdate() {
		if( settingLogoFade ) return;
		
		if(MainManager.instance.GetLanguageIsJapanese(false)) {
			if( LanguageJpCheckSprite.gameObject.activeSelf != true ){
					LanguageJpCheckSprite.gameObject.SetActive(true) ;
			}
			if( LanguageEnCheckSprite.gameObject.activeSelf == true ){
					LanguageEnCheckSprite.gameObject.SetActive(false) ;
			}
		} else {
			if( LanguageJpCheckSprite.gameObject.activeSelf == true ){
					LanguageJpCheckSprite.gameObject.SetActive(false) ;
			}
			if( LanguageEnCheckSprite.gameObject.activeSelf != true ){
					LanguageEnCheckSprite.gameObject.SetActive(true) ;
			}
		}
	}
	#endregion

	#region ButtonLanguage
	
	private void InitButtonLanguage() {
		ButtonLanguageSpriteUpdate();
	}
	
	private void SetJpButtonLanguage() {
		// Passing true checks the button-language setting, which is paired here with
		// settingButtonLanguageKey. Passing false in the text-language methods pairs with
		// settingLanguageKey.
		if(MainManager.instance.GetLanguageIsJapanese(true)) {
			return;//変更拒否
		}
		
		PlayerPrefs.SetInt(MainManager.settingButtonLanguageKey, MainManager.languageJapanese);
		MainManager.instance.AllSpriteTranslationJapanese();
		// Unlike SetJpLanguage, this does not rerun InitSetting, so the settings label sprites
		// keep their current set.
		ButtonLanguageSpriteUpdate();
	}
	
	private void SetEnButtonLanguage() {
		if(!MainManager.instance.GetLanguageIsJapanese(true)) {
			return;//変更拒否
		}
		
		PlayerPrefs.SetInt(MainManager.settingButtonLanguageKey, MainManager.languageEnglish);
		MainManager.instance.AllSpriteTranslationEnglish();
		ButtonLanguageSpriteUpdate();
	}
	
	private void ButtonLanguageSpriteUpdate() {
		if( settingLogoFade ) return;
		
		if(MainManager.instance.GetLanguageIsJapanese(true)) {
			if( ButtonLanguageJpCheckSprite.gameObject.activeSelf != true ){
					ButtonLanguageJpCheckSprite.gameObject.SetActive(true) ;
			}
			if( ButtonLanguageEnCheckSprite.gameObject.activeSelf == true ){
					ButtonLanguageEnCheckSprite.gameObject.SetActive(false) ;
			}
		} else {
			if( ButtonLanguageJpCheckSprite.gameObject.activeSelf == true ){
					ButtonLanguageJpCheckSprite.gameObject.SetActive(false) ;
			}
			if( ButtonLanguageEnCheckSprite.gameObject.activeSelf != true ){
					ButtonLanguageEnCheckSprite.gameObject.SetActive(true) ;
			}
		}
	}
	#endregion

	private void Close() {
		window.openFlag = false;
	}
}
