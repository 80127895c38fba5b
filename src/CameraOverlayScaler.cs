using UnityEngine;

/// <summary>
/// Scales a quad in front of the camera so it exactly fills the view height at its distance,
/// keeping the quad's starting width-to-height ratio.
/// </summary>
public class CameraOverlayScaler : MonoBehaviour {
	public Camera camera;
	
	private float b;
	private float aspectRatio;

	void Start () {
		b = this.transform.localPosition.z;
		aspectRatio = this.transform.localScale.x/this.transform.localScale.y;
	}
	
	void Update () {
		// Visible height at distance b is 2·b·tan(fov/2); at fov 40 and b 1 that is about 0.73.
		float a = Mathf.Tan(camera.fieldOfView/2*Mathf.Deg2Rad)*b *2;

		Vector3 scale = this.transform.localScale;
		scale.y = a;
		scale.x = a * aspectRatio;
		this.transform.localScale = scale;
	}
}
