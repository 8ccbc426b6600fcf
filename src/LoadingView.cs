using UnityEngine;

/// <summary>
/// The loading view over all pages; one in the scene, hidden until shown.
/// </summary>
public class LoadingView : MonoBehaviour
{
	static LoadingView _instance;

	void Awake(){
		_instance = this;
		gameObject.SetActive (false);
	}

	public static void Show(){
		_instance.gameObject.SetActive (true);
	}

	public static void Hide(){
		_instance.gameObject.SetActive (false);
	}
}
