/*
 * On start, shows the Chinese-locale share buttons or the other set, based on
 * ShareBehaviour.isChinese. It then hides the whole board until something else activates it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShareBoard : MonoBehaviour 
{
	public Button[] chineseVersion;
	public Button[] otherVersion;
	public RectTransform buttons;
	public Text des; 

	void Start()
	{
		var isChinese = ShareBehaviour.isChinese;

		foreach (var b in chineseVersion)
		{
			b.gameObject.SetActive(isChinese);
		}

		foreach (var b in otherVersion)
		{
			b.gameObject.SetActive(!isChinese);
		}

		gameObject.SetActive (false);
	}

	public void Show()
	{
		
	}
}
