using UnityEngine;

/// <summary>
/// A bike cockpit the bike drives each frame: needles from revs, speed and gear, and the handlebar.
/// </summary>
public abstract class ICockPit : MonoBehaviour
{
	public float maxWheelTurn = 30;

	public abstract void UpdateCock(float RPM, float speed, int gear);

	// No handlebar by default.
	public virtual void SetWheel(float rot)
	{
	}
}
