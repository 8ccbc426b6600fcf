/*
 * Drives the level-end page. When the page is shown, it plays the win sound, opens the share board
 * and, after half a second, tries an interstitial. The step setter fills the localized summary,
 * and TryToRank asks for a name first if none is stored.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GamEndView : MonoBehaviour {
    [SerializeField] ShareBoard _shareBoard;
    [SerializeField] Text _step;
    public int step{ set{ _step.text = ULocalization.Localize.GetValue("pass_level_des", "<color=#FF0000FF>"+value+"</color>"); } }
    public void Awake () {
        GetComponent<UIPage>().onShow.AddListener(() =>
        {
            AudioController.Play("win", 0.5f);
            _shareBoard.Show();
            StartCoroutine(ShowAd());
        });
    }

	IEnumerator ShowAd(){
		yield return new WaitForSeconds (0.5f);
		ADController.TryShowInterestitial ();
    }

    public void TryToRank() {
		RankController.ID = GameController.currentSaveID;
		if (string.IsNullOrEmpty (GameController.userName)) {
			UISceneManager.current.ToPageAdditive ("PageInput");
		} else {
			UISceneManager.current.ToPage ("PageRank");
		}
	}
}
