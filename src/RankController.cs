using UnityEngine;

/// <summary>
/// Which leaderboard the rank page shows. Setting a level's ID asks for that level's board, loaded
/// afresh; the menu's rank button asks for the global board.
/// </summary>
public class RankController : MonoBehaviour
{
	static int _id;
	public static bool isGlobalMode;
	public static bool forceUpdate;

	public static int ID {
		get { return _id; }
		set {
			_id = value;
			isGlobalMode = false;
			forceUpdate = true;
		}
	}

	public void ToGlobalRank(){
		isGlobalMode = true;
		forceUpdate = true;
		UISceneManager.current.ToPage ("PageRank");
	}
}
