/*
 * Cycles an Image through a sprite array in a loop that starts each time the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ImageAnimation : MonoBehaviour
{
	public Sprite[] sprites;
	private int _index;

	public Image image
	{
		get
		{
			return GetComponent<Image>();
		}
	}
	public float timePerLoop = 1f;

    void OnEnable()
	{
		StartCoroutine(RunAnimation());
	}

	IEnumerator RunAnimation()
	{
		while (true)
		{
			// An empty array waits a frame and checks again instead of indexing into it.
			if (sprites.Length == 0)
			{
				yield return null;
				continue;
			}
			image.sprite = sprites[_index];
			// Each sprite gets an equal share of timePerLoop; for example, 1 second over 4 sprites
			// shows each for 0.25 seconds.
			yield return new WaitForSeconds(timePerLoop / sprites.Length);
			_index++;
			if (_index >= sprites.Length)
			{
				_index = 0;
			}
		}
	}
}
