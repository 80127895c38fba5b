/*
 * Turns the speed and rpm needles and the steering wheel from values passed in each frame.
 */
using UnityEngine;

public class CockPit1 : ICockPit
{
    public Transform wheel;
    public Transform kmhPin;
    public Transform rpmPin;

    public float maxKmhTurn = 280;
    public float startKmhAngle = 320;
    public float maxKmh = 120;

    public float maxRpmTurn = 280;
    public float startRpmAngle = 320;

    float MaxSpeed = 1;
    float lastRpm = 0;

    public override void UpdateCock(float RPM, float speed, int gear)
    {
        speed *= 1.5f;
        // The rpm needle eases toward RPM at rate 10 and is clamped to 0..1. Speed is scaled by
        // 1.5 but not clamped, so speed 40 becomes 60, half of maxKmh, which puts the needle at
        // 320 - 140 = 180 degrees.
        lastRpm += (RPM - lastRpm) * Time.deltaTime * 10;

        if (kmhPin != null)
            kmhPin.transform.localEulerAngles = new Vector3(0, 0, startKmhAngle - maxKmhTurn * (speed/maxKmh));
        if (rpmPin != null)
            rpmPin.transform.localEulerAngles = new Vector3(0, 0, startRpmAngle - Mathf.Clamp01(lastRpm) * maxRpmTurn);
    }

	public override void SetWheel(float rot)
	{
		if (wheel != null)
            wheel.transform.localEulerAngles = new Vector3(0, rot * maxWheelTurn, 0);
	}
}
