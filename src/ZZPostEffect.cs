using UnityEngine;

/// <summary>
/// The main camera's screen effect (radial speed blur and a simple overlay): keeps its values and
/// hands them to its material, which draws them.
/// </summary>
public class ZZPostEffect : MonoBehaviour
{
	public Material material;

	float blurIntensity;
	Vector3 blurCenter;
	bool simpleOverlay;

	public bool Enable_SimpleOverlay
	{
		get { return simpleOverlay; }
		set { simpleOverlay = value; Apply(); }
	}

	public void SetRadialBlurIntensity(float intensity)
	{
		blurIntensity = intensity;
		Apply();
	}

	public void SetRadialBlurCenter(Vector3 center)
	{
		blurCenter = center;
		Apply();
	}

	void Apply()
	{
		if(material == null)
			return;
		material.SetFloat("_BlurIntensity", blurIntensity);
		material.SetFloat("_CenterX", blurCenter.x);
		material.SetFloat("_CenterY", blurCenter.y);
		material.SetFloat("_CenterZ", blurCenter.z);
		material.SetFloat("_SimpleOverlay", simpleOverlay ? 1 : 0);
	}
}
