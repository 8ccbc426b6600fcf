using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A leaderboard row; the player's own row shows its mark.
/// </summary>
public class RankItem : MonoBehaviour
{
	[SerializeField] Text _rank;
	[SerializeField] Text _userName;
	[SerializeField] Text _score;
	[SerializeField] GameObject _me;

	public int rank { set { _rank.text = value.ToString (); } }
	public string userName { set { _userName.text = value; } }
	public int score { set { _score.text = value.ToString (); } }
	public bool isMe { set { _me.SetActive (value); } }
}
