using UnityEngine.UI;

/// <summary>
/// A level leaderboard row: tapping it, when it is clickable, plays that player's moves.
/// </summary>
public class LevelRankItem : RankItem
{
	public Button.ButtonClickedEvent onClick { get { return GetComponent<Button> ().onClick; } }

	public bool clickable { set { GetComponent<Button> ().interactable = value; } }
}
