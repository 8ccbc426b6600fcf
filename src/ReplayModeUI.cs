/*
 * Write-only labels for replay mode: the title is set as given, and the source user appears after
 * the localized "replay from" text and "--".
 */
using UnityEngine;
using UnityEngine.UI;

public class ReplayModeUI : MonoBehaviour 
{
	[SerializeField]
	private Text _title;

	[SerializeField]
	private Text _from;

	public string title
	{
		set {
			_title.text = value;
		}
	}

	public string from
	{
		set {
			_from.text = ULocalization.Localize.GetValue("replay_from") + "--" + value;
		}
	}
}
