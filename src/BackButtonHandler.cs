/*
 * When the Escape key is pressed, every DOTween tween is killed without being completed and the
 * menu scene loads.
 */
using UnityEngine;
using System.Diagnostics;
using DG.Tweening;

public class BackButtonHandler : MonoBehaviour {

	public BackButtonHandler()
	{}
	
	[Conditional("UNITY_ANDROID")]
	void Update ()
	{
	  if(Input.GetKeyDown(KeyCode.Escape))
	  {
	      backButtonHandler();
	  }
	}

	
	public void backButtonHandler(){
		DOTween.KillAll (false);
		Application.LoadLevel("menu");
	}
}
