/*
 * Scrolls the _BumpMap texture offset of mat every frame by speedX and speedY units per second.
 */
using UnityEngine;

public class MaterialOffset : MonoBehaviour 
{
	public Material mat;
	public float speedX = 1f;
	public float speedY = 1f;
	
	void Update () 
	{
		Vector2 offset = mat.GetTextureOffset("_BumpMap");

		offset.x += Time.deltaTime * speedX;
		offset.y += Time.deltaTime * speedY;
		
		mat.SetTextureOffset("_BumpMap", offset);
	}
}
