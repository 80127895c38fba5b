using UnityEngine;
using System.Collections;

/// <summary>
/// A bar shown by its own transform's x scale, 0..1.
/// </summary>
public class Progressbar : MonoBehaviour
{
	// Each call takes a new number, so a newer call stops a running animation.
	int version;
	// The value the running animation aims at; NaN when none runs.
	float target = float.NaN;

	public void SetProgress(float p)
	{
		// A plain set to the value the running animation aims at leaves it running.
		if (p == target)
			return;
		target = float.NaN;
		version++;
		Set(p);
	}

	/// <summary>
	/// Animates from -> to over seconds; runs on GUI2D, so it goes on while the bar is inactive.
	/// </summary>
	public void SetProgress(float from, float to, float seconds)
	{
		target = to;
		GUI2D.Instance.StartCoroutine(Animate(from, to, seconds, ++version));
	}

	IEnumerator Animate(float from, float to, float seconds, int v)
	{
		for (float t = 0; this != null && v == version; t += Time.deltaTime)
		{
			float k = seconds > 0 ? Mathf.Clamp01(t / seconds) : 1;
			Set(Mathf.Lerp(from, to, k));
			if (k >= 1)
			{
				target = float.NaN;
				yield break;
			}
			yield return null;
		}
	}

	void Set(float p)
	{
		Vector3 s = transform.localScale;
		s.x = Mathf.Clamp01(p);
		transform.localScale = s;
	}
}
