/*
 * Plays the opening overlay of a replay. A dimmed background shows first, and one second later a
 * localized "replay from" caption appears with the replaying user's name. The caption's own tween
 * player then runs, and the overlay fades out and deactivates itself.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UAnimation;

public class ReplayBeginAnim : MonoBehaviour
{
	[SerializeField]
	private Text _des;

	public void Play()
	{
		_des.text = ULocalization.Localize.GetValue ("replay_from") + "\n" + GameController.replayUserName;
		gameObject.SetActive (true);
		StartCoroutine (_Play ());
	}

	IEnumerator _Play()
	{
		// Restores the dim each time, because HideBG fades this graphic to fully transparent.
		GetComponent<Graphic> ().color = new Color (0f, 0f, 0f, 0.7f);
		_des.gameObject.SetActive (false);
		yield return new WaitForSeconds (1f);
		_des.gameObject.SetActive (true);
		var color = _des.color;
		color.a = 1f;
		_des.color = color;
		// The caption starts at full opacity and four times its size before its tween player runs.
		_des.transform.localScale = new Vector3 (4, 4, 1);
		_des.GetComponent<TweenAnimationPlayer> ().Play ();
		HideBG ();
	}

	void HideBG()
	{
		// After a one-second delay the background fades over 0.5 s while the caption fades out at
		// scale 4 over 0.4 s. The object is then deactivated, which is why Play reactivates it.
		Tween.Make (gameObject).GraphicColorTo (new Color (0f, 0f, 0f, 0f)).Duration (0.5f).Delay (1f).OnStart (()=>{
			Color color = _des.color;
			color.a = 0f;

			Tween.Make(_des.gameObject).ScaleTo(new Vector3(4,4,1)).GraphicColorTo(color).Duration(0.4f).Go();

		}).Go (()=>{
			gameObject.SetActive(false);
		});
	}
}
