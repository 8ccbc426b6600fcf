/*
 * One entry in the level list: a button that forwards clicks to onClick, plus setters for the
 * level number, best step and locked or unlocked look. A new title is only stored at first. It is
 * written to the label when a 2D trigger enters the entry's collider.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILevelEntry : MonoBehaviour 
{
	public Sprite imageLock;
	public Sprite imageUnlock;

	[SerializeField]
	private Image _icon;

	[SerializeField]
	private Text _title;

	[SerializeField]
	private Text _best;

	[SerializeField]
	private Text _level;

	private int _levelNumber;
	
	public System.Action onClick;

	private string _titleStr;
	private bool _dirty;

	void Awake()
	{
		GetComponent<Button> ().onClick.AddListener (() => {
			if (onClick != null)
			{
				onClick();
			}
		});
	}

	/// <summary>
	/// Applies a pending title once; clearing _dirty stops later triggers from rewriting it.
	/// </summary>
	void OnTriggerEnter2D(Collider2D col)
	{
		if (_dirty)
		{

			_title.text = _titleStr;
			_dirty = false;
		}
	}

	public int level
	{
		get {
			return _levelNumber;
		}
		set {
			// The displayed number is one-based and padded to three digits, so level 0 shows as
			// 001 in the level_index text.
			_level.text = ULocalization.Localize.GetValue("level_index",  (value + 1).ToString("000"));
			_levelNumber = value;
		}
	}

	public string title
	{
		set {

			_titleStr = value;
			_dirty = true;
		}
	}

	/// <summary>
	/// Locking shows the Image/Lock child, greys the title and icon, makes the button
	/// non-interactable and hides the best step. The icon sprite also switches between imageLock
	/// and imageUnlock.
	/// </summary>
	public bool isLock
	{
		set {
			transform.Find("Image/Lock").gameObject.SetActive(value);

			if (value)
			{
				_title.color = new Color(83/255f, 83/255f, 83/255f, 1f);
			}
			else
			{
				_title.color = new Color(137/255f, 89/255f, 17/255f, 1f);
			}
			GetComponent<Button>().interactable = !value;
			_best.gameObject.SetActive(!value);
			_icon.color = value ? new Color(0.5f, 0.5f, 0.5f, 1f) : new Color(1f, 1f, 1f, 1f);
			_icon.sprite = value ? imageLock : imageUnlock;
		}
	}

	public int best
	{
		set {
			_best.text = ULocalization.Localize.GetValue("best_step") + ": " + value;
		}
	}
}
