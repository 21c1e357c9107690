// Stand-in for the maker's SDK (LEGOSDKFacade, LEGOSDKLegalLanguages): presents the legal pages.
// Instead of opening a page it prints "Presenting <page> in <language>".
using UnityEngine;

// One member per "LEGO_" + language + COUNTRY of the app's "lego-locale" values
// (SettingsGUIController.GetCurrentLegoLanguage parses these names).
public enum LEGOSDKLegalLanguages
{
	LEGO_enUS,
	LEGO_csCZ,
	LEGO_daDK,
	LEGO_esES,
	LEGO_frFR,
	LEGO_huHU,
	LEGO_nlNL,
	LEGO_nbNO,
	LEGO_plPL,
	LEGO_skSK,
	LEGO_fiFI,
	LEGO_svSE,
	LEGO_koKR,
	LEGO_zhCN,
	LEGO_zhTW,
	LEGO_ruRU,
	LEGO_thTH,
	LEGO_jaJP,
	LEGO_ptBR,
	LEGO_itIT
}

public class LEGOSDKFacade
{
	private static LEGOSDKFacade instance;

	public static LEGOSDKFacade Instance
	{
		get
		{
			if (instance == null)
				instance = new LEGOSDKFacade();
			return instance;
		}
	}

	public void PresentCookiePolicy(LEGOSDKLegalLanguages language)
	{
		this.Present("cookie policy", language);
	}

	public void PresentPrivacyPolicy(LEGOSDKLegalLanguages language)
	{
		this.Present("privacy policy", language);
	}

	public void PresentTermsOfUseInLEGOApps(LEGOSDKLegalLanguages language)
	{
		this.Present("terms of use", language);
	}

	private void Present(string page, LEGOSDKLegalLanguages language)
	{
		Debug.Log("Presenting " + page + " in " + language);
	}
}
