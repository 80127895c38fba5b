using UnityEngine;

public class Game : MonoBehaviour
{
	public static Game Instance;

	/// <summary>
	/// Run once by AdsManager when a rewarded video has been watched, then cleared.
	/// </summary>
	public static System.Action LastVideoAction;

	public Transform Arrow;
	public string facebookURL;

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Width of the GUI camera's view in world units.
	/// </summary>
	public static float GetScreenWidth()
	{
		Camera cam = GUI2D.Instance.GetComponent<Camera>();
		return 2f * cam.orthographicSize * cam.aspect;
	}

	public static float GetScreenHeight()
	{
		return 2f * GUI2D.Instance.GetComponent<Camera>().orthographicSize;
	}

	public void OpenFacebookPage()
	{
		Application.OpenURL(facebookURL);
	}
}
