/*
 * Reusable confirm dialog. Init sets its three texts and two callbacks, and Show raises it with a
 * popup sound. Either button, or Escape through the No handler, closes it via GUI2D before running
 * the matching callback. Callbacks stay stored until the next Init, and a null one is skipped.
 */
using UnityEngine;
using System.Collections;

public class YesNoGUI : GUI_Base
{
	//======================================================================
	#region VARIABLES

	[Space(20)]

	public Transform btn_ok;		
	public Transform btn_cancel;	

	[Space(10)]

	public TextMesh	txt_desc;		
	public TextMesh	txt_yes;		
	public TextMesh	txt_no;			

	System.Action actionYes;
	System.Action actionNo;

	#endregion
	//======================================================================
	#region INIT/DEINIT

	public void Init(string desc, string btnYes, string btnNo, System.Action actionYes, System.Action actionNo)
	{
		txt_desc.SetText(desc);
		txt_yes.SetText(btnYes);
		txt_no.SetText(btnNo);
		this.actionYes = actionYes;
		this.actionNo = actionNo;
	}


	#endregion
	//======================================================================
	#region HANDLE STATE

	protected override void Update()
	{
		base.Update();
		
		if (GUI2D.Instance.tappedObject != null)
		{
			if (GUI2D.Instance.tappedObject == btn_ok)
			{
				GUI2D.Instance.StartCoroutine(OnButtonYesIE());
			}
			else if (GUI2D.Instance.tappedObject == btn_cancel)
			{
				GUI2D.Instance.StartCoroutine(OnButtonNoIE());
			}
		}
	}
	
	public IEnumerator Show()
	{
		// Only y moves to 10000, keeping x and z, and the panel is inactive before base.Show runs.
		gameObject.SetActive(false);
		Vector3 pos = transform.position;
		pos.y = 10000f;
		transform.position = pos;

		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_PopUp);

		OnEscapePressed = OnButtonNoIE;

		yield return GUI2D.Instance.StartCoroutine(base.Show());
	}

	#endregion
	//======================================================================
	#region BUTTON HANDLERS

	IEnumerator OnButtonYesIE()
	{
		GUI2D.Instance.PlayFX_YellowButtonShine(btn_ok);

		// Waits 0.15 seconds after starting the shine before playing the sound and closing.
		yield return new WaitForSeconds(0.15f);

		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);

		// actionYes runs only after CloseYesNoGUI has finished.
		yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.CloseYesNoGUI());

		if (actionYes != null)
		{
			actionYes();
		}
	}

	IEnumerator OnButtonNoIE()
	{
		// This mirrors the Yes path with the cancel button, the second button sound and actionNo,
		// and it is also the Escape handler set in Show.
		GUI2D.Instance.PlayFX_YellowButtonShine(btn_cancel);

		yield return new WaitForSeconds(0.15f);

		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_02);
		
		yield return GUI2D.Instance.StartCoroutine(GUI2D.Instance.CloseYesNoGUI());
			
		if (actionNo != null)
		{
			actionNo();
		}
	}

	#endregion
	//======================================================================
}
