/*
 * An Image that blocks touches through a static Instance, which is the most recently awoken mask.
 * Setting touchable to false makes the image a raycast target. KeepUnTouchable does this for the
 * given number of seconds and then clears it.
 */
using UnityEngine;
using System.Collections;

public class TouchMask : MonoBehaviour 
{
	private static TouchMask _instance;

	void Awake()
	{
		_instance = this;
	}

	public void KeepUnTouchable(int duration)
	{
		StartCoroutine (_KeepUnTouchable (duration));
	}

	IEnumerator _KeepUnTouchable(float duration)
	{
		touchable = false;
		yield return new WaitForSeconds (duration);
		touchable = true;
	}

	public bool touchable
	{
		set {
			GetComponent<UnityEngine.UI.Image>().raycastTarget = !value;
		}
	}

	public static TouchMask Instance
	{
		get {
			return _instance;
		}
	}
}
