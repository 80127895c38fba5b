using UnityEngine;

/// <summary>
/// Cockpit variant whose UpdateCock leaves every gauge untouched.
/// </summary>
public class CockPit4 : ICockPit {

	public override void UpdateCock(float RPM, float speed, int gear)
	{
	}
}
