/*
 * Shows the localized step count. It takes the current value when enabled and follows
 * GameController.onStepUpdate only while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStep : MonoBehaviour 
{
	void OnStepUpdate(int step)
	{
		this.step = step;
	}

	void OnEnable()
	{
		step = GameController.currentStep;
		GameController.onStepUpdate += OnStepUpdate;
	}

	void OnDisable()
	{
		// Unsubscribing here stops updates to a disabled label and keeps each OnEnable from adding
		// a second handler.
		GameController.onStepUpdate -= OnStepUpdate;
	}

	public int step
	{
		set {
			GetComponent<Text>().text = ULocalization.Localize.GetValue("step") + ":" + value;
		}
	}
}
