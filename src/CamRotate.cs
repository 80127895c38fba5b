/*
 * Orbits this object around target at radius distance, keeping its own height, and turns it to
 * face the target every frame.
 */
using UnityEngine;

public class CamRotate : MonoBehaviour 
{
	public Transform target;
	
	public float distance = 3f;
	public float speed = 0.5f;
	
	void Start () 
	{
	}
	
	void LateUpdate () 
	{
		transform.position = new Vector3
		(
			target.position.x + Mathf.Sin(Time.time * speed) * distance,
	 		transform.position.y,
			target.position.z + Mathf.Cos(Time.time * speed) * distance
		);

		transform.LookAt(target.position);
	}
}
