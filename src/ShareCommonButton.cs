/*
 * A share button. When clicked, it reads the current save's merged step count and title and passes
 * them to the ShareBehaviour method that matches its configured platform.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShareCommonButton : MonoBehaviour
{
	/// <summary>
	/// This enum is separate from ShareSDK's PlatformType; each value maps to one ShareTo method.
	/// </summary>
	public enum PlatformType
	{
		Sina,
		Wechat,
		WechatMoment,
		Twitter,
		Facebook,
	}

	public PlatformType type;

	void Awake()
	{
		GetComponent<Button> ().onClick.AddListener (() => {
			var step = GameController.currentSave.record.mergedStepCount;
			var levelName = GameController.currentSave.title;
			if (type == PlatformType.Sina)
			{
				shareBehaviour.ShareToSina (step, levelName);
			}
			else if (type == PlatformType.Twitter)
			{
				shareBehaviour.ShareToTwitter (step, levelName);
			}
			else if (type == PlatformType.Facebook)
			{
				shareBehaviour.ShareToFacebook (step, levelName);

			}
			else if (type == PlatformType.Wechat)
			{
				shareBehaviour.ShareToWechat (step, levelName);

			}
			else if (type == PlatformType.WechatMoment)
			{
				shareBehaviour.ShareToWechatMoment (step, levelName);

			}
		});
	}

	/// <summary>
	/// Searched on every access in this object and its parents, so a ShareBehaviour must sit at or
	/// above the button.
	/// </summary>
	public ShareBehaviour shareBehaviour
	{
		get {
			return GetComponentInParent<ShareBehaviour>();
		}
	}
	
}
