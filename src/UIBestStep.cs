/*
 * Each time it is enabled, shows the localized best-step label with GameController.bestStep after
 * a colon.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBestStep : MonoBehaviour 
{
	void OnEnable()
	{
		GetComponent<Text> ().text = ULocalization.Localize.GetValue ("best_step") 
			+ ":" + GameController.bestStep;
	}
}
