/*
 * Bootstraps the app from a scene object. Awake loads localized menu text, sets the frame rate and
 * drag threshold, starts Umeng analytics, counts the launch, configures CloudAtlas and the iRate
 * prompt, and shows the banner. On each resume, a non-paying user gets either an interstitial or a
 * CloudAtlas display. The Escape key walks back through pages, or quits from the menu.
 */
using UnityEngine;
using UnityEngine.UI;
using ULocalization;

public class ApplicationView : MonoBehaviour {
public static bool disableFocusedAD = false;
	[SerializeField] GameObject _gameCenterButton;
	void Awake(){
		Application.targetFrameRate = 40;
		var language = Application.systemLanguage.ToString();
		// Falls back to language+"_Auto" and then English. The loader strips the extension because
		// Resources.Load takes paths without one, so "a/menu.csv" becomes "a/menu".
		Localize.Load ("menu", "csv", language, new string[]{language+"_Auto", SystemLanguage.English.ToString()}, (string path) =>{
			var ext = System.IO.Path.GetExtension (path);
			path = path.Substring (0, path.Length - ext.Length);
			return Resources.Load<TextAsset>(path);
		});
        UnityEngine.EventSystems.EventSystem.current.pixelDragThreshold = 20;
        Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", CrossChannel.ChannelSettings.channelName);
		GameController.openCount++;
		CA.CloudAtlas.internalHour = 0.5f;
		CA.CloudAtlas.autoDisappearSeconds = 4;
		CA.CloudAtlas.Request (CrossChannel.ChannelSettings.channelName);
		CA.CloudAtlas.Show (null);
		iRate.daysUntilPrompt = 1;
		iRate.promptAtLaunch = false;
		iRate.rateUrl = GameController.iOSDownloadUrl;
		iRate.usesUntilPrompt = 2;
		// The Game Center button shows once sign-in succeeds.
		Social.Active.localUser.Authenticate (authenticated => {
			if (authenticated)
				_gameCenterButton.SetActive (true);
		});
        ADController.ShowBanner();
    }

	/// <summary>
	/// The banner is hidden while the CloudAtlas display is up and restored from its close
	/// callback.
	/// </summary>
	void ShowCA(){
		if (CA.CloudAtlas.canShow) {
			ADController.HideBanner();
			CA.CloudAtlas.Show (() => {
				ADController.ShowBanner();
			});
		}
	}

	void OnApplicationPause(bool paused){
		if (IAPHelper.paidUser)
			return;
		
		if (!paused) {
			if (IAPHelper.inPurchasing)
				return;
			
			// If only one source is available, that one is used. If both are, a coin flip picks.
			// If neither is, nothing shows.
			if (ADController.CanShowInterstAd && !CA.CloudAtlas.canShow) {
				ADController.ShowInterstitial ();
            } else if (!ADController.CanShowInterstAd && CA.CloudAtlas.canShow) {
				ShowCA ();
            } else if (ADController.CanShowInterstAd && CA.CloudAtlas.canShow) {
                if (Random.value < 0.5f) {
                    ADController.ShowInterstitial();
                } else {
                    ShowCA();
                }
            }
		}
	}

	[ContextMenu("ClearPref")]
	public void ClearPref(){
		PlayerPrefs.DeleteAll ();
	}

	void Update(){
		if(Input.GetKeyDown(KeyCode.Escape)){
			if (UISceneManager.current.currentPageID == "PageMenu") {
				Application.Quit ();
			} else {
				UISceneManager.current.Back ();
			}
		}
	}
}
