/*
 * Toggles the game-wide sound flag when clicked and shows the forbidden icon while sound is off.
 * Awake also matches the icon to the flag's current value.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundButton : MonoBehaviour 
{
	[SerializeField]
	private Image _forbidden;

	void Awake()
	{
		GetComponent<Button> ().onClick.AddListener (() => {
			GameController.isSoundOn = !GameController.isSoundOn;
			_forbidden.gameObject.SetActive(!GameController.isSoundOn);
		});

		_forbidden.gameObject.SetActive (!GameController.isSoundOn);
	}
}
