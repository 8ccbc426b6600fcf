using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game page's own labels and buttons, hidden while a replay plays.
/// </summary>
public class GameModeUI : MonoBehaviour
{
	[SerializeField]
	private Text _title;

	[SerializeField]
	private GameObject _replayButton;

	public string title { set { _title.text = value; } }

	public bool isReplayVisible { set { _replayButton.SetActive (value); } }

	/// <summary>
	/// The share button: the steps so far, the level and whether it has been passed.
	/// </summary>
	public void Share(){
		var save = GameController.currentSave;
		GetComponentInParent<ShareBehaviour> ().ShareToAll (GameController.currentStep, save.title, save.record.completed);
	}
}
