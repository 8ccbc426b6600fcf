/*
 * Builds ShareSDK content for invites and level results, and offers a platform list that depends
 * on whether the device language is Chinese. A level share first captures the screen into
 * screenshot.png under the persistent data path, and the content then points at that file. WeChat
 * and WeChat Moments receive a web page carrying the download URL, while other platforms receive
 * the image with text. ShareToAll captures with ReadPixels and shows a list of platforms. Each
 * ShareTo method cancels the running coroutines, hides the end page, captures with
 * Application.CaptureScreenshot and waits one second before sharing.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using cn.sharesdk.unity3d;

public class ShareBehaviour : MonoBehaviour 
{
	/// <summary>
	/// Looked up on every access, so a ShareSDK component must sit on this same GameObject.
	/// </summary>
	public ShareSDK shareSDK
	{
		get {
			return GetComponent<ShareSDK>();
		}
	}

	/// <summary>
	/// Returns the thumbnail path. On first use it copies the bytes of the share_icon TextAsset
	/// resource into the persistent data folder, and later calls reuse that file. The context menu
	/// entry lets it run from the editor.
	/// </summary>
	[ContextMenu("EnsureThumbPath")]
	string EnsureThumbPath()
	{
		var thumbPath = persistentPath + "/share_icon.png";
		if (File.Exists(thumbPath))
		{
			return thumbPath;
		}

		var icon = Resources.Load<TextAsset> ("share_icon");
		File.WriteAllBytes (thumbPath, icon.bytes);

		return thumbPath;
	}



	/// <summary>
	/// Base invite content: plain text made of the localized invite message, "==&gt;" and the
	/// download URL. The WeChat and Facebook variants start from this and overwrite fields.
	/// </summary>
	ShareContent CreateCommonInviteFriend()
	{
		ShareContent content = new ShareContent ();
		var des = ULocalization.Localize.GetValue ("share_invite_friend_weibo");
		var text = des + "==>" + GameController.FREE_VERSION_DOWNLOAD_URL;

		content.SetText (text);
		content.SetShareType((int)ContentType.Text);

		return content;
	}

	/// <summary>
	/// WeChat gets a web page instead, with the download URL, a localized description and title,
	/// and the local thumbnail file as its image.
	/// </summary>
	ShareContent CreateWechatInviteFriend()
	{
		ShareContent content = CreateCommonInviteFriend ();
		var des = ULocalization.Localize.GetValue ("share_invite_friend_des");
		content.SetUrl (GameController.FREE_VERSION_DOWNLOAD_URL);
		content.SetUrlDescription (des);
		var thumbPath = EnsureThumbPath ();
		content.SetImagePath (thumbPath);
		content.SetShareType((int)ContentType.WebPage);
		content.SetTitle(ULocalization.Localize.GetValue("share_invite_friend_title"));
		return content;
	}

	/// <summary>
	/// Turns the base text share into a web-page share that points at the download URL.
	/// </summary>
	ShareContent CreateFBInviteFriend()
	{
		ShareContent content = CreateCommonInviteFriend ();
		content.SetUrl (GameController.FREE_VERSION_DOWNLOAD_URL);
		content.SetShareType ((int)ContentType.WebPage);
		return content;
	}

	public void InviteFriends()
	{
		// Platforms without a customization use this plain-text content; WeChat and Facebook each
		// get their own content object.
		ShareContent content = CreateCommonInviteFriend ();
		content.SetShareContentCustomize(PlatformType.WeChat, CreateWechatInviteFriend ());
		content.SetShareContentCustomize (PlatformType.Facebook, CreateCommonInviteFriend ());


		// Chinese devices also get Weibo and WeChat; other devices get only Twitter, Facebook and
		// Copy.
		if (isChinese)
		{
			shareSDK.ShowPlatformList(new PlatformType[]{
				PlatformType.SinaWeibo,
				PlatformType.WeChat,
				PlatformType.Twitter,
				PlatformType.Facebook,
				PlatformType.Copy
			}, content, 0, 0);
		}
		else
		{
			shareSDK.ShowPlatformList(new PlatformType[]{
				PlatformType.Twitter,
				PlatformType.Facebook,
				PlatformType.Copy
			}, content, 0, 0);
		}
	}

	IEnumerator TakeScreenShot()
	{
		// Waits for the end of the frame so the frame has finished rendering before ReadPixels
		// reads the whole screen.
		yield return new WaitForEndOfFrame ();
		int width = Screen.width;
		int height = Screen.height;
		Texture2D tex = new Texture2D (width, height, TextureFormat.RGB24, false);

		tex.ReadPixels (new Rect (0, 0, width, height), 0, 0);
		tex.Apply ();

		byte[] bytes = tex.EncodeToJPG ();
		// The texture is destroyed once encoded; only the written file is needed for sharing.
		Destroy (tex);
		File.WriteAllBytes (persistentPath + "/screenshot.png", bytes);
	}

	public void ShareToAll(int step, string levelName, bool passed)
	{
		StartCoroutine (_ShareToAll (step, levelName, passed));
	}

	IEnumerator _ShareToAll(int step, string levelName, bool passed)
	{
		// The screenshot file must exist before content that refers to its path is built.
		yield return StartCoroutine (TakeScreenShot ());
		// Weibo content is the default, and WeChat and Moments get their own web-page versions.
		ShareContent content = CreateLevelContent (PlatformType.SinaWeibo, step, levelName, passed, true);
		content.SetShareContentCustomize(PlatformType.WeChat, CreateLevelContent (PlatformType.WeChat, step, levelName, passed, true));
		content.SetShareContentCustomize(PlatformType.WeChatMoments, CreateLevelContent(PlatformType.WeChatMoments,step, levelName, passed, true));

		if (isChinese)
		{
			shareSDK.ShowPlatformList(new PlatformType[]{
				PlatformType.SinaWeibo,
				PlatformType.WeChat,
				PlatformType.WeChatMoments,
				PlatformType.Twitter,
				PlatformType.Facebook
			}, content, 0, 0);
		}
		else
		{
			shareSDK.ShowPlatformList(new PlatformType[]{
				PlatformType.Twitter,
				PlatformType.Facebook,
			}, content, 0, 0);
		}
	}

	public void ShareToSina(int step, string levelName)
	{
		// Cancels any capture or share still running on this behaviour before starting a new one.
		StopAllCoroutines ();
		StartCoroutine (_ShareImage (PlatformType.SinaWeibo, step, levelName));
	}

	public void ShareToTwitter(int step, string levelName)
	{
		StopAllCoroutines ();
		StartCoroutine (_ShareImage (PlatformType.Twitter, step, levelName));
	}

	public void ShareToFacebook(int step, string levelName)
	{
		StopAllCoroutines ();
		StartCoroutine (_ShareImage (PlatformType.Facebook, step, levelName));
	}

	public void ShareToWechat(int step, string levelName)
	{
		StopAllCoroutines ();
		StartCoroutine (_ShareImage (PlatformType.WeChat, step, levelName));
	}

	public void ShareToWechatMoment(int step, string levelName)
	{
		StopAllCoroutines ();
		StartCoroutine (_ShareImage (PlatformType.WeChatMoments, step, levelName));
	}

	/// <summary>
	/// The device language is Chinese, in any of the forms the platform reports.
	/// </summary>
	public static bool isChinese
	{
		get {
			return Application.systemLanguage == SystemLanguage.Chinese ||
			    Application.systemLanguage == SystemLanguage.ChineseSimplified ||
			    Application.systemLanguage == SystemLanguage.ChineseTraditional;
		}
	}

	static string persistentPath
	{
		get {
			return Application.persistentDataPath;
		}
	}

	/// <summary>
	/// Builds the content for one platform. When passed is true the messages use share_wechat_des
	/// and share_des with the step count and level name; otherwise they use share_invite_friend_des
	/// and share_des_doing with only the name. WeChat and Moments share a web page with the
	/// download URL and screenshot, and other platforms share the screenshot as an image with the
	/// text, "==&gt;" and the URL. A title is set only for WeChat, which uses a localized title,
	/// and for Moments, which uses the description itself.
	/// </summary>
	ShareContent CreateLevelContent(
		PlatformType plat,
		int step,
		string levelName,
		bool passed = true, 
		bool oneKey = false)
	{
		ShareContent content = new ShareContent ();

		var wechatKey = passed ? "share_wechat_des" : "share_invite_friend_des";

		string wechat_des = ULocalization.Localize.GetValue (wechatKey, step, levelName);

		if (plat == PlatformType.WeChat || 
		    plat == PlatformType.WeChatMoments)
		{
			content.SetUrl (GameController.FREE_VERSION_DOWNLOAD_URL);
			content.SetUrlDescription (wechat_des);

			content.SetShareType ((int)ContentType.WebPage);
			content.SetImagePath(screenShotPath);
		}
		else
		{
			content.SetImagePath(screenShotPath);
			content.SetShareType((int)ContentType.Image);
		}

		if (plat == PlatformType.WeChat)
		{
			content.SetText (wechat_des);
		}			
		else
		{
			string txt = string.Empty;
			if (passed)
			{
				txt = ULocalization.Localize.GetValue("share_des", step, levelName);
			}
			else
			{
				txt = ULocalization.Localize.GetValue("share_des_doing", levelName);
			}

			content.SetText(txt + "==>" + GameController.FREE_VERSION_DOWNLOAD_URL);
		}
		
		if (plat == PlatformType.WeChat)
		{
			content.SetTitle(ULocalization.Localize.GetValue("share_wechat_title", levelName));
		}
		else if (plat == PlatformType.WeChatMoments)
		{
			content.SetTitle(wechat_des);
		}

		return content;
	}

	/// <summary>
	/// The same file that TakeScreenShot writes, and the image path every level share points at.
	/// </summary>
	string screenShotPath
	{
		get {
			return persistentPath + "/screenshot.png";
		}
	}

	/// <summary>
	/// A relative name passed to Application.CaptureScreenshot, which on mobile platforms writes
	/// under the persistent data path, the folder screenShotPath uses.
	/// </summary>
	string saveScreenshotPath
	{
		get {
			return "screenshot.png";
		}
	}

	/// <summary>
	/// Hides the end page so it is not in the captured image, and shows it again after a fixed
	/// second, once the asynchronous capture, taken at the end of the frame, is written.
	/// </summary>
	IEnumerator _ShareImage(PlatformType plat, int step, string levelName)
	{
		// Requires a UI page named PageEnd in the current scene.
		GameObject endPage = UISceneManager.current.FindUIByName ("PageEnd").gameObject;

		endPage.SetActive (false);
		yield return new WaitForEndOfFrame ();

		// Removes the previous capture before asking for a new one at the same path.
		if (File.Exists (screenShotPath))
		{
			File.Delete (screenShotPath);
		}

		Application.CaptureScreenshot (saveScreenshotPath);

		LoadingView.Show ();
		yield return new WaitForSeconds (1f);
		LoadingView.Hide ();
		endPage.SetActive (true);

		ShareContent content = CreateLevelContent (plat, step, levelName, true, false);

		// WeChat and Moments are shared directly. Other platforms open the SDK's share editor, and
		// Facebook has its prefilled text cleared first.
		if (plat == PlatformType.WeChat || plat == PlatformType.WeChatMoments)
		{
			shareSDK.ShareContent (plat, content);
		}
		else
		{
			if (plat == PlatformType.Facebook)
			{
				content.SetText(string.Empty);
			}
			shareSDK.ShowShareContentEditor(plat, content);
		}
	}
}
