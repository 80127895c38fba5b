using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's bike: speed from the HUD's buttons, steering from buttons or tilt, its cockpit, and
/// near misses, overtakes and crashes against the traffic.
/// </summary>
public class BikeController : MonoBehaviour
{
	public static BikeController Instance;

	public ICockPit cockPit;

	// Units per second. The top speed is the bike's MaxSpeed stat at its level / 1.5, so the HUD
	// (Util.ConvertToFakeSpeed, x 1.5) shows the stat at full speed.
	public float currentSpeed;
	public float maxSpeed;

	// Set by the HUD each frame a button is held; read and cleared every frame.
	public bool turnLeft;
	public bool turnRight;
	public float turning;
	public bool brake;
	public bool nitro;

	public bool isPaused { get; private set; }
	public bool isWheelie { get; private set; }

	const float RoadHalfWidth = 3.5f;
	const float BrakeDecel = 20;

	float handling;
	float steer;
	BoxCollider box;
	List<Car> nearCars = new List<Car>();

	void Awake()
	{
		Instance = this;
		BikeData bd = BikeDatas.GetBikeDataByID((eBike)User.SelectedBike);
		maxSpeed = bd.MaxSpeed[User.GetBikeLevel(bd.BikeType, eUpgrade.speed)] / 1.5f;
		handling = bd.Handling[User.GetBikeLevel(bd.BikeType, eUpgrade.handling)];
	}

	void Start()
	{
		box = GetComponent<BoxCollider>();
	}

	void Update()
	{
		bool left = turnLeft, right = turnRight, braking = brake, wheelie = nitro;
		turnLeft = turnRight = brake = nitro = false;
		turning = 0;
		if(isPaused)
			return;

		float dt = Time.deltaTime;
		float input = (right ? 1 : 0) - (left ? 1 : 0);
		if(User.ControlType == eControlType.Tilt) {
			float ax = Input.acceleration.x;
			input = Mathf.Abs(ax) < 0.05f ? 0 : Mathf.Clamp(ax * 2, -1, 1);
		}
		steer = Mathf.MoveTowards(steer, input, dt * 5);

		// Reaches top speed in 4 s; a wheelie runs 20% over it; the brake slows by 20 a second.
		isWheelie = wheelie && !braking;
		float target = braking ? 0 : maxSpeed * (isWheelie ? 1.2f : 1);
		currentSpeed = Mathf.MoveTowards(currentSpeed, target, (braking ? BrakeDecel : maxSpeed / 4) * dt);

		// Sideways at 0.5 x Handling units a second (2.5..12.5).
		Vector3 p = transform.position;
		p.x = Mathf.Clamp(p.x + steer * handling * 0.5f * dt, -RoadHalfWidth, RoadHalfWidth);
		p.z += currentSpeed * dt;
		transform.position = p;

		// Five gears share the top speed evenly; rpm is the place within the gear's band.
		float band = maxSpeed / 5;
		int gear = Mathf.Clamp(Mathf.FloorToInt(currentSpeed / band) + 1, 1, 5);
		cockPit.UpdateCock(Mathf.Clamp01((currentSpeed - (gear - 1) * band) / band), currentSpeed, gear);
		cockPit.SetWheel(steer);

		CheckCars();
	}

	void CheckCars()
	{
		Vector3 bp = transform.position + box.center;
		Vector3 ls = transform.lossyScale;
		Vector3 bs = new Vector3(box.size.x * ls.x, box.size.y * ls.y, box.size.z * ls.z);
		foreach(Car c in RoadGenerator.Instance.cars) {
			if(Hits(bp, bs, c.transform, c.GetComponent<BoxCollider>())) {
				currentSpeed = 0;
				nearCars.Clear();
				GameLogic.Instance.OnCrash();
				return;
			}
			// A near miss counts when the bike leaves the car's near-miss box without a crash.
			bool near = c.nearmiss.activeSelf && Hits(bp, bs, c.nearmiss.transform, c.nearmiss.GetComponent<BoxCollider>());
			if(near && !nearCars.Contains(c)) {
				nearCars.Add(c);
			}
			else if(!near && nearCars.Remove(c)) {
				c.nearmiss.SetActive(false);
				GameLogic.Instance.OnNearMiss(c);
			}
			if(!c.isBackward && !c.wasOverTaken && c.transform.position.z < transform.position.z) {
				c.wasOverTaken = true;
				GameLogic.Instance.OnOverTake(c);
			}
		}
	}

	// Boxes meet on the flat road (x and z; the road has no height to clear).
	static bool Hits(Vector3 bp, Vector3 bs, Transform t, BoxCollider b)
	{
		Vector3 d = t.position + t.rotation * b.center - bp;
		Vector3 ls = t.lossyScale;
		return Mathf.Abs(d.x) * 2 < bs.x + b.size.x * ls.x && Mathf.Abs(d.z) * 2 < bs.z + b.size.z * ls.z;
	}

	public void Pause(bool pause)
	{
		isPaused = pause;
	}

	// Going again after a revive, from a standstill when resetSpeed.
	public void Restart(bool resetSpeed)
	{
		isPaused = false;
		nearCars.Clear();
		if(resetSpeed)
			currentSpeed = 0;
	}
}
