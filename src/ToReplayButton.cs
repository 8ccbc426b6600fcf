/*
 * Hidden in replay mode. ToReplay loads the replay of the current save and then switches to the
 * replay page.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToReplayButton : MonoBehaviour
{
	void Awake()
	{
		if (GameController.isReplayMode)
		{
			gameObject.SetActive(false);
		}
		else
		{
			gameObject.SetActive(true);
		}

	}

	public void ToReplay()
	{
		GameController.LoadReplay (GameController.currentSaveIndex);

		UISceneManager.current.ToPage ("PageReplay");
	}
}
