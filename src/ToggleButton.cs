/*
 * Two-state switch driven by the sibling Button: each click flips isOn. Setting isOn moves the
 * knob image to the on or off marker, recolors this object's Image, shows the matching label and
 * invokes onAction or offAction. Start applies the on state only if isOn was not assigned earlier.
 */
using UnityEngine;
using UAnimation;

public class ToggleButton : MonoBehaviour
{
	[SerializeField]
	private UnityEngine.UI.Image _toggle;
	[SerializeField]
	private UnityEngine.UI.Text _onText;
	[SerializeField]
	private UnityEngine.UI.Text _offText;
	[SerializeField]
	private RectTransform onPosition;
	[SerializeField]
	private RectTransform offPosition;
	public UnityEngine.Events.UnityEvent onAction;
	public UnityEngine.Events.UnityEvent offAction;
	[SerializeField]
	private Color _onColor;
	[SerializeField]
	private Color _offColor;

	bool _isOn = true;
	bool _initilized;

	void Start()
	{
		GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
		{
			isOn = !isOn;
		});
		// Skips the default when isOn was set before Start, so that value and its actions are not
		// overridden.
		if (!_initilized)
		{
			isOn = true;
		}
	}

	public bool isOn
	{
		get
		{
			return _isOn;
		}
		set
		{
			_initilized = true;
			_isOn = value;
			var position = value ? onPosition.anchoredPosition : offPosition.anchoredPosition;
			var color = value ? _onColor : _offColor;
			// On an active object the move and recolor are tweened over 0.2 seconds; otherwise the
			// final position and color are applied at once.
			if (gameObject.activeInHierarchy)
			{
				Tween.Make(_toggle.gameObject, true).Duration(0.2f).AnchorTo(position).Go();
				Tween.Make(gameObject).GraphicColorTo(color).Duration(0.2f).Go();
			}
			else
			{
				_toggle.rectTransform.anchoredPosition = position;
				GetComponent<UnityEngine.UI.Image>().color = color;
			}
			_onText.gameObject.SetActive(value);
			_offText.gameObject.SetActive(!value);
			// The actions run on every assignment, including one that repeats the current value.
			if (value)
			{
				onAction.Invoke();
			}
			else
			{
				offAction.Invoke();
			}
		}
	}
}
