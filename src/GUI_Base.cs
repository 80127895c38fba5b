using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base of every 2-D screen: showing, and the phone's back key (Escape) for the screen shown last.
/// </summary>
public class GUI_Base : MonoBehaviour
{
	//======================================================================
	#region VARIABLES

	// protected internal so GUI2D can close screens; the screens read it as a protected field.
	protected internal bool isShown;
	protected System.Func<IEnumerator> OnEscapePressed;

	#endregion
	//======================================================================
	#region SHOW

	/// <summary>
	/// Brings the screen in front of the GUI camera (its own z kept) and activates it.
	/// </summary>
	public IEnumerator Show()
	{
		Vector3 cam = GUI2D.Instance.transform.position;
		transform.position = new Vector3(cam.x, cam.y, transform.position.z);
		gameObject.SetActive(true);
		isShown = true;

		List<GUI_Base> order = GUI2D.Instance.shownOrder;
		order.Remove(this);
		order.Add(this);
		yield break;
	}

	#endregion
	//======================================================================
	#region HANDLE STATE

	protected virtual void Update()
	{
		// GUI2D clears escHandled at the start of each frame, so a screen opened by this press
		// does not answer it again later in the same frame.
		if (Input.GetKeyDown(KeyCode.Escape) && IsEscEnabled() && OnEscapePressed != null && !GUI2D.Instance.escHandled)
		{
			GUI2D.Instance.escHandled = true;
			GUI2D.Instance.StartCoroutine(OnEscapePressed());
		}
	}

	/// <summary>
	/// True when shown and the last shown of the screens still shown that answer Escape, so a
	/// dialog answers before the screen under it.
	/// </summary>
	protected virtual bool IsEscEnabled()
	{
		if (!isShown)
			return false;

		List<GUI_Base> order = GUI2D.Instance.shownOrder;
		for (int i = order.Count - 1; i >= 0; i--)
		{
			if (order[i] != null && order[i].isShown && order[i].OnEscapePressed != null)
				return order[i] == this;
		}
		return false;
	}

	protected virtual void OnDestroy()
	{
		if (GUI2D.Instance != null)
			GUI2D.Instance.shownOrder.Remove(this);
	}

	#endregion
	//======================================================================
}
