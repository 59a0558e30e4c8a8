/*
 * Builds the title scene: a TitleManager with two inactive objects, then a UI object with the
 * logo, buttons, settings, gifts, more button, login bonus and quit window. Buttons that carry
 * only a nextSceneName load that scene; the others send a method name to the title manager, the
 * Setting object or a window. BuildSetting returns the Setting so the manager can hold it.
 */
using UnityEngine;

/// <summary>
/// The title: start, ranking, settings and quit buttons, the settings window and the quit window.
/// </summary>
public static class TitleScene
{
	public static void Build()
	{
		Kit.Common();
		TitleManager title = Kit.Obj<TitleManager>("TitleManager");
		title.asterAndGameFeatLeft = Kit.Obj("AsterAndGameFeatLeft", title.gameObject);
		title.asterAndGameFeatRight = Kit.Obj("AsterAndGameFeatRight", title.gameObject);
		title.asterAndGameFeatLeft.SetActive(false);
		title.asterAndGameFeatRight.SetActive(false);

		GameObject ui = Kit.Obj("UI");
		Kit.Sprite("TitleLogo", ui, "title_logo");
		Kit.Button("StartButton", ui, "logo_start").nextSceneName = "ModeSelect";
		// One tap calls SetRankingToTitle on the manager and loads Ranking.
		Kit.Button("RankingButton", ui, "logo_ranking", title, "SetRankingToTitle").nextSceneName = "Ranking";
		Kit.Button("SettingButton", ui, "setting", title, "OpenSetting");
		Kit.Button("RecordButton", ui, "logo_record").nextSceneName = "Record";

		title.setting = BuildSetting(ui);
		TitleExtras.Gifts(ui);
		// The collider lets a touch reach the more button; its sprite is a child.
		GameObject more = Kit.Obj<MoreButton2>("MoreButton", ui).gameObject;
		more.AddComponent<BoxCollider>();
		Kit.Sprite("MoreSprite", more, "logo_more");
		TitleExtras.LoginBonus(ui);

		GameObject quitContents;
		// The quit window's label is set here; QuitButton opens it, Yes sends Positive to the
		// manager and No only closes the window.
		MessageWindow quit = Kit.Window("QuitWindow", ui, out quitContents);
		quit.label.text = "Quit the game?";
		Kit.Button("QuitButton", ui, "logo_quit", quit.gameObject, "Open");
		Kit.Button("YesButton", quitContents, "logo_yes", title, "Positive");
		Kit.Button("NoButton", quitContents, "logo_no", quit.gameObject, "Close");
	}

	static Setting BuildSetting(GameObject ui)
	{
		// The Setting object and its window are siblings under ui, and every toggle below sends to
		// the Setting object.
		Setting setting = Kit.Obj<Setting>("Setting", ui);
		GameObject contents;
		setting.window = Kit.Window("SettingWindow", ui, out contents);
		GameObject go = setting.gameObject;
		setting.settingLogo = Kit.Sprite("SettingLogo", contents, "tx_setting_1");
		setting.Filter = Kit.Obj("Filter", contents);
		setting.soundLabel = Kit.Sprite("SoundLabel", contents, string.Empty);
		setting.notificationLabel = Kit.Sprite("NotificationLabel", contents, string.Empty);
		setting.languageLabel = Kit.Sprite("LanguageLabel", contents, string.Empty);
		setting.buttonLanguageLabel = Kit.Sprite("ButtonLanguageLabel", contents, string.Empty);

		// Each check sprite is a child of its button: the sound and notification toggles, then a
		// Jp and En pair for language and another for button language.
		setting.SoundCheckSprite = Check("SoundCheck", Kit.Button("SoundButton", contents, "check_box", go, "ToggleMute").gameObject);
		setting.NotificationCheckSprite = Check("NotificationCheck", Kit.Button("NotificationButton", contents, "check_box", go, "ToggleNotification").gameObject);
		setting.LanguageJpCheckSprite = Check("LanguageJpCheck", Kit.Button("LanguageJpButton", contents, "lang_jp", go, "SetJpLanguage").gameObject);
		setting.LanguageEnCheckSprite = Check("LanguageEnCheck", Kit.Button("LanguageEnButton", contents, "lang_en", go, "SetEnLanguage").gameObject);
		setting.ButtonLanguageJpCheckSprite = Check("ButtonLanguageJpCheck", Kit.Button("ButtonLanguageJpButton", contents, "lang_jp", go, "SetJpButtonLanguage").gameObject);
		setting.ButtonLanguageEnCheckSprite = Check("ButtonLanguageEnCheck", Kit.Button("ButtonLanguageEnButton", contents, "lang_en", go, "SetEnButtonLanguage").gameObject);
		// Close goes to the Setting object, not straight to the window as the other close buttons
		// do.
		Kit.Button("CloseButton", contents, "logo_close", go, "Close");
		return setting;
	}

	static UISprite Check(string name, GameObject button)
	{
		return Kit.Sprite(name, button, "check");
	}
}
