using UnityEngine;

/// <summary>
/// The level list: one UILevelEntry row a level, made anew each time the list shows. Tapping an
/// unlocked row opens that level on the game page.
/// </summary>
public class UILevelList : MonoBehaviour
{
	[SerializeField] RectTransform _content;
	[SerializeField] GameBox _gameBox;

	void OnEnable(){
		foreach (Transform t in _content)
			Destroy (t.gameObject);
		for (int i = 0; i < MapSaveManager.count; i++) {
			var save = MapSaveManager.Create (i);
			var entry = Instantiate (Resources.Load<UILevelEntry> ("Prefabs/UILevelEntry"));
			entry.transform.SetParent (_content, false);
			entry.level = i;
			entry.title = save.title;
			entry.isLock = i > GameController.unlockLevel;
			entry.best = GameController.GetBestStep (save.id);
			int index = i;
			entry.onClick = () => {
				GameController.LoadLevel (index);
				UISceneManager.current.ToPage ("PageGame");
				_gameBox.LoadLevel (GameController.currentSave, false);
			};
		}
	}
}
