/*
 * Chooses the interface language once, in Awake. It tries ForceLanguage first, then
 * AppState.activeLang, then the system language name, and falls back to English whenever the name
 * chosen isn't found. The result is saved to AppState, passed to the language manager, and redraws
 * the language button's image when one exists.
 */
using UnityEngine;

public class InitLang : MonoBehaviour 
{
	public string ForceLanguage = "";
	private LanguageManager lm;
	private Language targetLang;

	void Awake ()
	{
		lm = LanguageManager.GetInstance();
		Init();
	}

	private void Init ()
	{
		if ( string.IsNullOrEmpty( ForceLanguage ) ) ForceLanguage = AppState.activeLang;
		// force system language
		if ( string.IsNullOrEmpty ( ForceLanguage ) )
		{
			// get system language
			targetLang = lm.GetLangByName( Application.systemLanguage.ToString() );
			if ( targetLang == null ) 
				targetLang = lm.GetLangByName( "English" );
		}
		// or apply forced one
		else 
		{
			targetLang = lm.GetLangByName( ForceLanguage );
			if ( targetLang == null ) 
				targetLang = lm.GetLangByName( "English" );
		}
		// update state
		AppState.activeLang = targetLang.name;
		lm.ChoseLang( targetLang );
		if ( ChooseLangBtn.GetInstance() != null ) 
			ChooseLangBtn.GetInstance().UpdateImage();
	}

}
