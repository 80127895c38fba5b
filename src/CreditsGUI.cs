/*
 * Credits screen with a single back button. Show hides it, parks it far below view and routes
 * Escape to the back handler before the base show runs. Update polls taps each frame, and back
 * plays a sound and navigates back.
 */
using UnityEngine;
using System.Collections;

public class CreditsGUI : GUI_Base {

	[Space(20)]
	public Transform btn_back;
	
	public void Init()  {
	
	}
	
	public IEnumerator Show() {
		
		// make gui invisible
		gameObject.SetActive(false);
		transform.position = Vector3.down * 10000;
		
		OnEscapePressed = OnButtonBackIE;

		yield return GUI2D.Instance.StartCoroutine(base.Show());
		
	}
	
	protected override void Update() {
		
		base.Update();

		if( GUI2D.Instance.tappedObject != null ) {
			
			if( GUI2D.Instance.tappedObject == btn_back ) {
				GUI2D.Instance.StartCoroutine(OnButtonBackIE());
			}
		}
	}
	
	IEnumerator OnButtonBackIE() {
		
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_02);

		GUI2D.Instance.HandleNavigationBack(this);
		yield break;
	}
	
}
