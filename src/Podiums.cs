/*
 * A static Instance, set in Awake, lets callers choose which of two podium objects is shown.
 */
using UnityEngine;

public class Podiums : MonoBehaviour {

	public GameObject[] podiums;
	
	public static Podiums Instance;
	public void Awake()
	{
		Instance = this;
	}

	public void SetHigh(bool high)
	{
		podiums[0].SetActive(high);
		podiums[1].SetActive(!high);
	}
}
