/*
 * Start screen for choosing between the first two entries of BikeDatas.datas. Tapping a bike moves
 * the highlight. Select grants and equips the chosen bike, saves, and opens the garage.
 */
using UnityEngine;
using System.Collections;

public class StartBikeSelectGUI : GUI_Base
{
	//======================================================================
	#region VARIABLES

	[Space(20)]

	public Transform btn_select;
	public Transform btn_bike1;
	public Transform btn_bike2;

	[Space(10)]

	public TextMesh txt_bike1;
	public TextMesh txt_bike2;
	public GameObject go_bike1_selected;
	public GameObject go_bike2_selected;

	/// <summary>
	/// Index into BikeDatas.datas. It starts at 0, so the first bike is chosen if the player taps
	/// select without picking one.
	/// </summary>
	int selectedBike = 0;

	#endregion
	//======================================================================
	#region INIT

	public void Init()
	{
		RefreshGUI();
	}

	#endregion
	//======================================================================
	#region HANDLE STATE

	public IEnumerator Show()
	{
		// The screen is parked inactive far below before base.Show runs, and no escape handler is
		// assigned here.
		gameObject.SetActive(false);
		transform.position = Vector3.down * 10000f;
		
		yield return GUI2D.Instance.StartCoroutine(base.Show());
	}
	
	protected override void Update()
	{
		base.Update();
		
		if (GUI2D.Instance.tappedObject != null)
		{
			if (GUI2D.Instance.tappedObject == btn_bike1)
			{
				OnButtonBike(0);
			}
			else if (GUI2D.Instance.tappedObject == btn_bike2)
			{
				OnButtonBike(1);
			}
			else if (GUI2D.Instance.tappedObject == btn_select)
			{
				OnButtonSelect();
			}
		}
	}

	#endregion
	//======================================================================	
	#region BUTTON HANDLERS

	void RefreshGUI()
	{
		txt_bike1.SetText(BikeDatas.datas[0].Name);
		txt_bike2.SetText(BikeDatas.datas[1].Name);

		go_bike1_selected.SetActive(selectedBike == 0);
		go_bike2_selected.SetActive(selectedBike == 1);
	}

	void OnButtonBike(int idx)
	{
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
		selectedBike = idx;
		RefreshGUI();
	}

	void OnButtonSelect()
	{
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Button_01);
		GUI2D.Instance.PlayFX_YellowButtonShine(btn_select);

		// The bike is granted through PurchaseBike, stored as the selected bike by its BikeType
		// value, and saved before the screen switches to the garage.
		User.PurchaseBike(BikeDatas.datas[selectedBike].BikeType, false);
		User.SelectedBike = (int)BikeDatas.datas[selectedBike].BikeType;
		User.SaveData();

		GUI2D.Instance.CloseGUI(this);
		GUI2D.Instance.OpenGUI(GUI2D.eID.garage);
	}

	#endregion
	//======================================================================	
}
