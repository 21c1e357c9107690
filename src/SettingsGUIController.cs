/*
 * Runs the settings screen: a persisted sound toggle, links to legal pages and other screens, and
 * a delete-downloads button. That button is added when any of three photo controllers reports
 * downloaded characters. The sound preference is stored in PlayerPrefs under isSoundOn and is
 * reapplied on Start and on every TransitionOn. Adding or removing the delete-downloads button
 * spreads or closes the two button groups, with a tween when the button is visible and a snap
 * otherwise.
 */
using System.Collections;
using UnityEngine;

public class SettingsGUIController : GUIModuleBaseController 
{
    public UIButton onButton;

    public UIButton offButton;

    public UISprite onToggle;

    public UISprite offToggle;

    public GameObject DeleteDownloadsButton;
    public GameObject UpperButtonGroup;
    public GameObject LowerButtonGroup;
    public float ButtonSpacing = 87;
    public float TweenDuration = 0.5f;

    /// <summary>
    /// Shared iTween arguments filled in Start. The add and remove methods change only the position
    /// entry before each MoveTo.
    /// </summary>
    private Hashtable TweenOptions = new Hashtable();

    public void Start()
    {
        TweenOptions["easetype"] = iTween.EaseType.easeOutCubic;
        // TweenDuration is copied here, so changes made after Start do not affect the tween time.
        TweenOptions["time"] = TweenDuration;
        TweenOptions["islocal"] = true;
        ToggleSound( PlayerPrefs.GetInt( "isSoundOn", 1 ) > 0 );
    }

    public IEnumerator WaitAndCheckForDownloads()
    {
        // Waits one frame before querying the three controllers. This coroutine only adds the
        // button and never removes it.
        yield return null;
        if(MySingleton<MasterController>.instance.arPhotoController.AreAnyCharactersDownloaded()
        || MySingleton<MasterController>.instance.nexoController.AreAnyCharactersDownloaded()
        || MySingleton<MasterController>.instance.makeAWishController.AreAnyCharactersDownloaded())
        {
            AddDeleteDownloadsButton();
        }

    }

    public override void TransitionOn() {
        // If we're transitioning from the GUIState.Underneath state.
        if (MySingleton<MasterController>.instance.previousState == AppState.AppStart) {
            TransitionOnFromUnderneath();
        } else {
            // We always hide everything except the background.
            base.TransitionOn(true);
        }

        StartCoroutine(WaitAndCheckForDownloads());
        ToggleSound( PlayerPrefs.GetInt( "isSoundOn", 1 ) > 0 );
    }

    public override void TransitionOff() {
        if( MySingleton<MasterController>.instance.currentState == AppState.AppStart)
        {
            TransitionOffToUnderneath();
        }
        else
        {
            base.TransitionOff();
        }
    }

    public void PressedClose() {
        MySingleton<MasterController>.instance.ChangeState(AppState.AppStart);
    }

    public void PressedSoundOn()
    {
        ToggleSound( true );
    }

    public void PressedSoundOff()
    {
        ToggleSound( false );
    }

    public void PressedToggleSound()
    {
        // Inverts the stored value. With no stored preference the default of 1 applies, so the
        // first press turns sound off.
        ToggleSound( !( PlayerPrefs.GetInt( "isSoundOn", 1 ) == 1 ) );
    }

    public void PressedDeleteDownloads()
    {
        MySingleton<MasterController>.instance.DeleteDownloads();
    }

    public void PressedLanguage() {
        MySingleton<MasterController>.instance.ChangeState(AppState.LanguageSelect);
    }

    public void PressedCookiePolicy()
    {
        LEGOSDKFacade.Instance.PresentCookiePolicy( GetCurrentLegoLanguage() );
    }

    public void PressedPrivacyPolicy()
    {
        LEGOSDKFacade.Instance.PresentPrivacyPolicy( GetCurrentLegoLanguage() );
    }

    public void PressedTermsOfUse()
    {
        LEGOSDKFacade.Instance.PresentTermsOfUseInLEGOApps( GetCurrentLegoLanguage() );
    }

    public void PressedCredits()
    {
        MySingleton<MasterController>.instance.ChangeState(AppState.Credits);
    }

    public void AddDeleteDownloadsButton()
    {
        // Runs only when the button is not yet active, so repeated calls do nothing.
        if( !this.DeleteDownloadsButton.activeSelf )
        {
            this.DeleteDownloadsButton.SetActive(true);

            // With the default ButtonSpacing of 87, the lower group moves to y = -87 and the upper
            // group to y = 87, opening a gap for the new button.
            Vector3 lowerGroupPosition = new Vector3(0, -this.ButtonSpacing, 0);
            Vector3 upperGroupPosition = new Vector3(0, this.ButtonSpacing, 0);
            // Checked after activation, so it is false only when a parent is inactive. In that
            // case the groups are placed directly instead of tweened.
            if( this.DeleteDownloadsButton.activeInHierarchy )
            {
                this.TweenOptions["position"] = lowerGroupPosition;
                iTween.MoveTo(this.LowerButtonGroup, this.TweenOptions);
                this.TweenOptions["position"] = upperGroupPosition;
                iTween.MoveTo(this.UpperButtonGroup, this.TweenOptions);
            }
            else
            {
                this.LowerButtonGroup.transform.localPosition = lowerGroupPosition;
                this.UpperButtonGroup.transform.localPosition = upperGroupPosition;
            }
        }
    }

    public void RemoveDeleteDownloadsButton()
    {
        if( this.DeleteDownloadsButton.activeSelf )
        {
            if( this.DeleteDownloadsButton.activeInHierarchy )
            {
                this.TweenOptions["position"] = Vector3.zero;
                iTween.MoveTo(this.LowerButtonGroup, this.TweenOptions);
                this.TweenOptions["position"] = Vector3.zero;
                iTween.MoveTo(this.UpperButtonGroup, this.TweenOptions);
            }
            else
            {
                this.LowerButtonGroup.transform.localPosition = Vector3.zero;
                this.UpperButtonGroup.transform.localPosition = Vector3.zero;
            }

            // Deactivated after the groups start moving back to zero, so the spacing closes around
            // it.
            this.DeleteDownloadsButton.SetActive(false);
        }
    }

    public LEGOSDKLegalLanguages GetCurrentLegoLanguage()
    {
        string lorrevexLocale = LorreVexLocalization.instance.Get( "lego-locale" );
        // A locale such as en-us gives the key LEGO_enUS. Fewer than two parts, or a key with no
        // matching enum value, throws an exception; it is logged and LEGO_enUS is returned.
        string[] locales = lorrevexLocale.Split( '-' );
        try
        {
            string key = "LEGO_" + locales[ 0 ] + locales[ 1 ].ToUpper();
            return (LEGOSDKLegalLanguages)System.Enum.Parse( typeof( LEGOSDKLegalLanguages ), key );
        }
        catch( System.Exception e )
        {
            Debug.LogError( "invalid lego locale: " + e.Message );
            return LEGOSDKLegalLanguages.LEGO_enUS; // default, is wrong but whatever.
        }
    }

    private void ToggleSound( bool isSoundOn )
    {
        if( isSoundOn )
        {
            this.onButton.normalSprite = "SOUND-ON-ICON_ON";
            this.offButton.normalSprite = "SOUND-OFF-ICON";

            this.onToggle.gameObject.SetActive( true );
            this.offToggle.gameObject.SetActive( false );

            // Sound is muted through the global listener volume, and each call writes the choice
            // back to PlayerPrefs.
            AudioListener.volume = 1;
            
            PlayerPrefs.SetInt( "isSoundOn", 1 );
        }
        else
        {
            this.onButton.normalSprite = "SOUND-ON-ICON_OFF";
            this.offButton.normalSprite = "SOUND-OFF-ICON_ON";

            this.onToggle.gameObject.SetActive( false );
            this.offToggle.gameObject.SetActive( true );

            AudioListener.volume = 0;
            
            PlayerPrefs.SetInt( "isSoundOn", 0 );
        }
    }
}
