/*
 * Resizes this overlay every frame to fill the camera's view at its local z distance, keeping the
 * width-to-height ratio read in Start.
 */
using UnityEngine;

public class CameraOverlayScaler : MonoBehaviour {
	public Camera camera;
	
	private float distance;
	private float aspectRatio;

	void Start () {
		distance = this.transform.localPosition.z;
		aspectRatio = this.transform.localScale.x/this.transform.localScale.y;
	}
	
	void Update () {
		// Visible height is 2·distance·tan(fov/2); at fov 40 and distance 1 that is about 0.73.
		float height = Mathf.Tan(camera.fieldOfView/2*Mathf.Deg2Rad)*distance *2;

		Vector3 scale = this.transform.localScale;
		scale.y = height;
		scale.x = height * aspectRatio;
		this.transform.localScale = scale;
	}
}
