/*
 * Resizes the required BoxCollider2D to match this RectTransform's rect, also in edit mode. It
 * waits one frame after Start before reading the rect size.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(BoxCollider2D))]
[ExecuteInEditMode()]
public class UIVisibleControl : MonoBehaviour 
{
	IEnumerator Start()
	{
		var trans = transform as RectTransform;
		yield return null;

		collider.size = trans.rect.size;
	}

	void OnTriggerEnter2D(Collider2D col)
	{
	}

	BoxCollider2D collider
	{
		get {
			return GetComponent<BoxCollider2D>();
		}
	}
}
