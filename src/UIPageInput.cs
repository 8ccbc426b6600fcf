using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Asks for the player's name before the level's leaderboard; an empty name is refused.
/// </summary>
public class UIPageInput : MonoBehaviour
{
	[SerializeField] InputField _input;

	public void Confirm(){
		var name = _input.text.Trim ();
		if (name == "")
			return;
		GameController.userName = name;
		UISceneManager.current.Back ();
		UISceneManager.current.ToPage ("PageRank");
	}
}
