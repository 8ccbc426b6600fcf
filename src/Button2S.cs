/*
 * Swaps a button between its normal and disabled sprites while toggling whether it can be clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class Button2S : MonoBehaviour {
	public Sprite sprite_normal;
	public Sprite sprite_disable;
    public bool disable
    {
        set
        {
            GetComponent<Image>().sprite = value ? sprite_disable : sprite_normal;
            GetComponent<Button>().interactable = !value;
        }
    }

}
