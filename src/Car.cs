/*
 * Moves a traffic car along its facing at currentSpeed, spins its wheels, and shows an arrow over
 * it while an unfinished mission targets its type or colour. InitMission decides whether the arrow
 * is needed and sets its z range. Update then toggles the arrow as the car crosses that range.
 * ReInit readies the car for reuse with a new random speed.
 */
using UnityEngine;

public class Car : MonoBehaviour {
	
	public float minSpeed = 15;
	public float maxSpeed = 30;
	public float randomX = 0.4f;
	public GameObject[] flares;
	public GameObject nearmiss;
	
	public eCarColor carColor;
	public eCarType carType;
	
	public bool isBackward;
	public bool wasOverTaken;
	
	public Transform[] wheels;
	
	bool needArrow = false;
	Vector2 range = Vector2.zero;
	
	public float currentSpeed;
	bool isPaused;
    private float wheelX = 0;
	
	public void SwitchLights(bool on)
	{
		foreach(GameObject go in flares)
			go.SetActive(on);
	}
	
	Transform Arrow;
	
	public void CreateArrow()
	{
		if(Arrow != null)
			return;
		Arrow = (Transform)Instantiate(Game.Instance.Arrow);
		Arrow.parent = transform;
		Arrow.localPosition = Vector3.zero;
	}
	
	// Use this for initialization
	void Start () {
		if(nearmiss != null)
		{
			BoxCollider bcCol = GetComponent<BoxCollider>();
			BoxCollider bcNmiss = nearmiss.GetComponent<BoxCollider>();
			// The near-miss trigger shares the car collider's center and is 1.5 wider in x and
			// 1.35 longer in z, so it extends past the car's body.
			bcNmiss.center = bcCol.center;
			bcNmiss.size = new Vector3(bcCol.size.x + 1.5f, bcCol.size.y, bcCol.size.z + 1.35f);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(isPaused)
			return;

		transform.localPosition += transform.forward * currentSpeed * Time.deltaTime;

        // wheelX grows by 1200 degrees per second and is never wrapped.
        wheelX += 1200 * Time.deltaTime;
        foreach (Transform t in wheels)
            t.localEulerAngles = new Vector3(wheelX, 0, 0);

        // Toggling each frame happens only when a range was set; when range.y is 0, InitMission
        // sets the arrow once.
        if (needArrow && range.y>0)
		{
			if(Arrow == null)
				CreateArrow();
			// Both bounds are exclusive: with a range of 100 to 500, the arrow shows at z 300 but
			// not at exactly 500.
			bool active = (transform.position.z  > range.x && transform.position.z  < range.y);
			
			if(Arrow.gameObject.activeSelf != active)
				Arrow.gameObject.SetActive(active);
		}
	}
	
	public void Pause(bool pause)
	{
		isPaused = pause;
	}
	
	public void ReInit()
	{
		nearmiss.SetActive(true);
		isPaused = false;
		wasOverTaken = false; 
		// Float Random.Range includes both ends, so by default the speed lies from 15 to 30.
		currentSpeed = Random.Range(minSpeed, maxSpeed);
	}
	
	public void InitMission()
	{
		needArrow = false;
		
		MissionSystem.Level level = MissionSystem.GetActualLevel();
		// Unfinished missions are checked in order. Overtake missions need a car without
		// isBackward, and near-miss missions accept either.
		for(int i = 0;i<level.missions.Count;i++)
		{
			MissionSystem.Mission m = level.missions[i];
			if(MissionSystem.IsMissionFinished(i))
				continue;
			
			bool missionNeedsArrow = false;
			switch(m.type)
			{
			case MissionSystem.Mission.eType.overTakeAmbulance:
				if(!isBackward && carType == eCarType.ambulance)
					missionNeedsArrow = true;
				break;
			case MissionSystem.Mission.eType.nearMissAmbulance:
				if(carType == eCarType.ambulance)
					missionNeedsArrow = true;
				break;
			case MissionSystem.Mission.eType.overTakeBlueCars:
				if(!isBackward && carColor == eCarColor.blue)
					missionNeedsArrow = true;
				break;
			case MissionSystem.Mission.eType.nearMissBlueCars:
				if(carColor == eCarColor.blue)
					missionNeedsArrow = true;
				break;
			case MissionSystem.Mission.eType.overTakeBus:
				if(!isBackward && carType == eCarType.bus)
					missionNeedsArrow = true;
				break;
			case MissionSystem.Mission.eType.nearMissBus:
				if(carType == eCarType.bus)
					missionNeedsArrow = true;
				break;
			case MissionSystem.Mission.eType.overTakeFireTruck:
				if(!isBackward && carType == eCarType.firetruck)
					missionNeedsArrow = true;
				break;
			case MissionSystem.Mission.eType.nearMissFireTruck:
				if(carType == eCarType.firetruck)
					missionNeedsArrow = true;
				break;
			case MissionSystem.Mission.eType.overTakeGreyCars:
				if(!isBackward && carColor == eCarColor.grey)
					missionNeedsArrow = true;
				break;
			case MissionSystem.Mission.eType.nearMissGreyCars:
				if(carColor == eCarColor.grey)
					missionNeedsArrow = true;
				break;
			case MissionSystem.Mission.eType.overTakePolice:
				if(!isBackward && carType == eCarType.policecar)
					missionNeedsArrow = true;
				break;
			case MissionSystem.Mission.eType.nearMissPolice:
				if(carType == eCarType.policecar)
					missionNeedsArrow = true;
				break;
			case MissionSystem.Mission.eType.overTakeRedCars:
				if(!isBackward && carColor == eCarColor.red)
					missionNeedsArrow = true;
				break;
			case MissionSystem.Mission.eType.nearMissRedCars:
				if(carColor == eCarColor.red)
					missionNeedsArrow = true;
				break;
			case MissionSystem.Mission.eType.overTakeSportcar:
				if(!isBackward && carType == eCarType.sportcar)
					missionNeedsArrow = true;
				break;
			case MissionSystem.Mission.eType.nearMissSportcar:
				if(carType == eCarType.sportcar)
					missionNeedsArrow = true;
				break;
			case MissionSystem.Mission.eType.overTakeTaxi:
				if(!isBackward && carType == eCarType.taxi)
					missionNeedsArrow = true;
				break;
			case MissionSystem.Mission.eType.nearMissTaxi:
				if(carType == eCarType.taxi)
					missionNeedsArrow = true;
				break;
			case MissionSystem.Mission.eType.overTakeWhiteCars:
				if(!isBackward && carColor == eCarColor.white)
					missionNeedsArrow = true;
				break;
			case MissionSystem.Mission.eType.nearMissWhiteCars:
				if(carColor == eCarColor.white)
					missionNeedsArrow = true;
				break;
			// Mission types unrelated to a car kind are skipped and leave the arrow state
			// unchanged.
			default:
				continue;
			}
			
			// Opposing-lane missions keep the arrow only on cars with isBackward set.
			if(m.isOnlyOpposingLane && !isBackward) missionNeedsArrow = false;
			
			if(!missionNeedsArrow)
				continue;
			needArrow = true;
			
			// Only a mission that needs the arrow on this car sets range, so the last such mission
			// in the list decides it.
			if(m.maxDistance > 0)
			{
				range.x = m.minDistance;
				range.y = m.maxDistance;
			}
			else
			{
				range = Vector2.zero;
			}
		}
		
		// The arrow is created even when no mission needs it; it is then hidden by
		// SetActive(false).
		if(Arrow == null)
			CreateArrow();
		
		if(range.y <=0)
		{
			Arrow.gameObject.SetActive(needArrow);
		}
		else
		{
			Arrow.gameObject.SetActive(needArrow && (transform.position.z> range.x &&transform.position.z<range.y ) );
		}
	}
}
