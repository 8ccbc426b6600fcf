/*
 * A UI behaviour that holds only a private flag for whether recording is on.
 */
using UnityEngine;
using UnityEngine.UI;

public class RecordButton : MonoBehaviour {

	private bool _isRecording;
}
