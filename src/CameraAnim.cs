/*
 * Runs a one-second Twirl image effect on the camera, which is switched off at Start. Play tweens
 * the angle from 0 to 360 degrees and PlayBack from 360 back to 0, each switching the effect off
 * when done.
 */
using UnityEngine;
using UnityEngine.UI;
using UAnimation;

public class CameraAnim : MonoBehaviour {

	// Use this for initialization
	void Start () {
		var twirl = GetComponent<UnityStandardAssets.ImageEffects.Twirl>();
		twirl.enabled = false;
	}

    public void Play()
    {
		var twirl = GetComponent<UnityStandardAssets.ImageEffects.Twirl>();
		twirl.enabled = true;
		TweenExt.ValueTo(Tween.Make(gameObject), 0, 1, progress=>{	
			twirl.angle = progress*360;
		}).Duration(1f).Go(()=>{
			twirl.enabled = false;
		});
    }

	public void PlayBack()
	{
		var twirl = GetComponent<UnityStandardAssets.ImageEffects.Twirl>();
		twirl.enabled = true;
		TweenExt.ValueTo(Tween.Make(gameObject), 1, 0, progress=>{
			twirl.angle = progress*360;
		}).Duration(1f).Go(()=>{
			twirl.enabled = false;
		});
	}
}
