/*
 * Forwards UI pointer clicks on this object to the assignable onClick callback.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Clickable : MonoBehaviour, IPointerClickHandler
{
	public System.Action onClick;

	public void OnPointerClick(PointerEventData eventData)
	{
		if (onClick != null)
		{
			onClick();
		}
	}
}
