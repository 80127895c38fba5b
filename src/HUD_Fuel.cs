/*
 * Shows the fuel gauge and fuel warnings. Refresh stores a value that Update reads every frame to
 * choose the out, blinking-low or normal state, and OnFuelAdded plays a rising, fading popup, one
 * at a time.
 */
using UnityEngine;
using System.Collections;

public class HUD_Fuel : MonoBehaviour {

	public MeshRenderer rend_pb_fuel;
	public GameObject fuel_icon;
	public GameObject fuel_low_warning;
	public GameObject fuel_out_warning;
	public GameObject fuel_added;
	public Transform fuel_added_obj;

	/// <summary>
	/// Starts at 0, so the out-of-fuel warning shows until the first Refresh.
	/// </summary>
	float fuel=0;

	void Awake()
	{
		fuel_low_warning.SetActive(false);
		fuel_out_warning.SetActive(false);
		fuel_added.SetActive(false);
	}



	public void Refresh(float fuel)
	{
		this.fuel = fuel;
		// 180 counts as full. At fuel 45, perc is 0.25 and the gauge alpha is 0.75.
		float perc = fuel / 180f;
		rend_pb_fuel.material.SetFloat("_Alpha", Mathf.Clamp01( 1 - perc) );
	}

	public IEnumerator OnFuelAdded(float amount)
	{
		// Waits for any earlier popup to finish.
		while(fuel_added.activeSelf) {
			yield return 0;
		}

		fuel_added.SetActive(true);
		fuel_added_obj.transform.localPosition = Vector3.zero;
		fuel_added_obj.GetComponent<MeshRenderer>().material.color = Color.white;

		yield return new WaitForSeconds(0.5f);
		float t = 0;
		while(t<1f) {
			// The popup fades over about half a second while rising 200 units per second.
			t += Time.deltaTime*2;
			fuel_added_obj.GetComponent<MeshRenderer>().material.color = new Color(1,1,1,1-t);
			fuel_added_obj.Translate( Vector3.up * 200 * Time.deltaTime );
			yield return 0;
		}
		fuel_added.SetActive(false);
	}

	void Update()
	{
		if(fuel<=0) {
			fuel_out_warning.SetActive(true);
			fuel_low_warning.SetActive(false);
			fuel_icon.SetActive(true);
		}
		else if(fuel<10) {
			// Sine sign flips every π/5 ≈ 0.63 seconds, blinking the warning and icon together.
			bool isVisible = Mathf.Sin( Time.time * 5 ) > 0;
			fuel_low_warning.SetActive(isVisible);
			fuel_icon.SetActive(isVisible);
			fuel_out_warning.SetActive(false);
		}
		else {
			fuel_low_warning.SetActive(false);
			fuel_icon.SetActive(true);
			fuel_out_warning.SetActive(false);
		}
	}
}
