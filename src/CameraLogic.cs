/*
 * Drives the chase camera from the bike's position and speed. Update passes the bike state to
 * UpdatePosition, UpdateRotation and UpdateFov, and each of these eases the camera toward a target
 * picked by the current eType, while UpdatePostEffect scales radial blur with speed. SetFixed
 * switches to a fixed or bike-relative pose, and ResetFixed or OnRevive go back to following.
 * Position, angles and fov are held in pos, angles and fov and are nudged toward their targets
 * every frame; only SetFixed with instant true sets them outright.
 */
using UnityEngine;

public class CameraLogic : MonoBehaviour
{

	public static CameraLogic Instance;

	/// <summary>
	/// In weapon mode every per-frame update is skipped. fix and fix_followlook treat fixedPos as a
	/// world position, while follow_fix treats it as an offset from the bike.
	/// </summary>
	public enum eType
	{
		follow,
		follow_beast,
		follow_gameover,
		fix,
		fix_followlook,
		follow_fix,
		weapon
	}

	private Vector3 origiPos = Vector3.zero;
	private Quaternion origiRot = Quaternion.identity;
	private eType type = eType.follow;
	private Transform tr;
    private Vector3 pos = Vector3.zero;
    private Vector3 angles = Vector3.zero;
    public Vector3 vhcCamOffset = new Vector3(0,5.3f, -9f);
    public Vector3 vhcCamAngle = new Vector3(18,0,0);
	public Vector3 vhcCamAngleWhenStopped = new Vector3(15,0,0);
	float fov = 40;

	float speed = 0;
	float randomDirForce = 1f;
	Vector3 randomDir;
	Vector3 randomDirNeed;
	float randomPosUpdateTime = 0;
	float randomZMove = 0;
	float randomZMoveUpdateTime = 0;
	float explosionForce = .003f;
	Vector3 explosionDir;
	float vhcSlowDown = 0;
	float beastChangeTime = 0;
	float shiftingForce = 0;
	float shiftingTime = 0;
	float shiftingDir = 0;
	Vector3 vhcCamOffsetGameOver;
	float vhcCamZGameOver = 0;

	float maxHeight = 100;
	float minHeight = 0;

    ZZPostEffect postEffect;

	float randomZRot = 0;
	float randomZRotNeed;
	float randomZRotTime = 0;

	Animation animComp;

	Vector3 fixedPos;
	Vector3 fixedAngle;
	float fixedFov;
	float timeFixedChangedToFollow;

	public void OnRevive()
	{
		type = eType.follow;
	}
	
	/// <summary>
	/// Only follow and follow_beast apply this clamp to the target height.
	/// </summary>
	public void SetHeightClamp(float  min = 0, float max = 100)
	{
		minHeight = min;
		maxHeight = max;
	}

    void Awake()
    {
		// Disabling the component stops Update, but Instance is still assigned below, so the
		// public methods can still be called.
		if(User.CameraMode == 0)
			enabled = false;
        Instance = this;
        tr = transform;
		animComp = Camera.main.GetComponent<Animation>();
		postEffect = Camera.main.GetComponent<ZZPostEffect>();
		origiPos = tr.position;
		origiRot = tr.rotation;
    }

	private void OnShifting(int dir)
	{
		//wrong or No dir
		if (dir < 0)
			return;
		//change dir
		shiftingDir = -dir;
		shiftingTime = Time.time;
	}

	/// <summary>
	/// fixedPos, fixedAngle and fixedFov become the targets. With instant false, the camera glides
	/// to them through the per-frame easing instead of snapping. Radial blur is cleared in both
	/// cases.
	/// </summary>
	public void SetFixed(eType t, Vector3 p, Vector3 a, float f, bool instant = true)
	{
		type = t;
		fixedPos = p;
		fixedAngle = a;
		fixedFov = f;

		if (instant) {
			pos = p;
			angles = a;	
            fov = f;
            tr.position = pos;
			tr.eulerAngles = angles;
			if(Camera.main != null)
				Camera.main.fieldOfView = fov;
		}

		if(postEffect != null)
            postEffect.SetRadialBlurIntensity(0);
    }

	public void ResetFixed()
	{
		type = eType.follow;
		// Zero makes mulVal in MoveToPos start at 0 and reach 1 after two seconds, so the return
		// to following eases in instead of jumping.
		timeFixedChangedToFollow = 0;
	}

    void UpdatePostEffect()
    {
		if (type == eType.weapon)
			return;
		if(BikeController.Instance == null)
			return;

        // vhcSlowDown falls by 0.2 per second until it reaches zero. In UpdatePosition it pushes
        // the z target forward.
        if (vhcSlowDown > 0)
            vhcSlowDown = Mathf.Max(vhcSlowDown - Time.deltaTime * .2f, 0);

        if (type == eType.follow || type == eType.follow_beast || type == eType.follow_fix || type == eType.follow_gameover)
        {
            if (postEffect != null)
            {
                // Blur is zero up to speed 20 and full at 50, so speed 35 gives 0.5. tPos here
                // still holds the bike position from the previous Update, because this runs before
                // it is refreshed.
                postEffect.SetRadialBlurIntensity(Mathf.Clamp01((speed - 20f) / 30f));
                postEffect.SetRadialBlurCenter(Vector3.forward*(tPos.z+200f));
            }
        }
        else
        {
            if (postEffect != null)
                postEffect.SetRadialBlurIntensity(0f);
        }
    }

	void Update()
	{
        UpdatePostEffect();

		if (type == eType.weapon)
			return;
		if(BikeController.Instance == null)
			return;

		tPos = BikeController.Instance.transform.position;
		speed = BikeController.Instance.currentSpeed;
		posNeed =Vector3.zero;
		
		if(type != eType.weapon)
		{
			UpdatePosition();
			UpdateRotation();
		}

		UpdateFov();
	}


	Vector3 tPos;
	Vector3 posNeed;
	Vector3 camRelativePos;
	void UpdatePosition()
	{
		// Position Setting
		if(type == eType.follow_gameover)
		{
			camRelativePos = vhcCamOffsetGameOver;
			posNeed.x = camRelativePos.x + tPos.x;
			posNeed.y = camRelativePos.y + tPos.y;
			posNeed.z = camRelativePos.z + tPos.z;
		}
		else if(type == eType.fix || type == eType.fix_followlook)
		{
			posNeed = fixedPos;
		}
		else
		{
			camRelativePos = vhcCamOffset;
			
			// The camera follows the bike sideways at three quarters of its x, so bike x 4 gives a
			// target x of 3.
			posNeed.x = tPos.x * .75f;
            if (type == eType.follow_beast)
            {
                // The camera sits a fixed 4 above the bike and 0.55 of the offset behind it, which
                // is -4.95 with the default -9.
                posNeed.y = 4 + tPos.y;
                posNeed.z = camRelativePos.z * .55f + tPos.z + (fov - 30f) * .05f;
            }
			else if(type == eType.follow_fix)
			{
				posNeed.x = fixedPos.x+tPos.x;
				posNeed.y = fixedPos.y+tPos.y;
				posNeed.z = fixedPos.z+tPos.z;
			}
            else
            {
                posNeed.y = camRelativePos.y + tPos.y;
                // The fov term adds 0.5 to z at fov 40 and nothing at fov 30.
                posNeed.z = camRelativePos.z + tPos.z + (fov - 30f) * .05f;
            }
		}
		
		if (vhcSlowDown > 0)
		    posNeed.z += vhcSlowDown;

        if (type == eType.follow || type == eType.follow_beast)
		    posNeed.y = Mathf.Clamp(posNeed.y, minHeight, maxHeight);
        if(type == eType.follow_gameover)
            posNeed.x = Mathf.Clamp(posNeed.x, -5, 5);

        posNeed.y = Mathf.Max(posNeed.y, 0.15f);

		// Rate is 3 at rest and 5 at speed 40; game over uses a slower rate of 1.
		MoveToPos(type == eType.follow_gameover ? 1 : 3 + speed * .05f);

		if(type != eType.fix)
		{
			if(shiftingForce > 0)
			{
				pos.z += shiftingForce*shiftingDir * Time.deltaTime*10f;
		    }
		}

		pos.y = Mathf.Max(pos.y, 0.15f);
		tr.position = pos;
	}

	void MoveToPos(float rate)
	{
        // Each axis gain grows with time since beastChangeTime and then caps: x goes from 1.5 to
        // 2.3 and y from 0.2 to 1.0, both after 0.8 s, and z from 0.7 to 1.0 after 0.6 s. The z
        // step also scales by Lerp(7, 1.6, vhcSlowDown), which is 7 with no slowdown.
        float mulX = 1.5f + Mathf.Min(Time.time - beastChangeTime, .8f);
        float mulY = .2f+Mathf.Min(Time.time - beastChangeTime, .8f);
        float mulZ = .7f + Mathf.Min((Time.time - beastChangeTime)*.5f, .3f);

		timeFixedChangedToFollow += Time.deltaTime;
		float mulVal = Mathf.Clamp01(timeFixedChangedToFollow*.5f);
		
		pos.x += (posNeed.x - pos.x) * Time.deltaTime * mulVal * rate * mulX;
		pos.y += (posNeed.y - pos.y) * Time.deltaTime * mulVal * rate * mulY;
		// Because the product with deltaTime and rate can exceed 1 at low frame rates, pos can
		// overshoot posNeed.
		pos.z += (posNeed.z - pos.z) * Time.deltaTime * mulVal * rate * Mathf.Lerp(7, 1.6f, vhcSlowDown)*mulZ;
	}

	void UpdateRotation()
	{
		Vector3 aNeed = Vector3.zero;
		if(type == eType.follow_gameover)
		{
			// The look direction runs from the target posNeed, not the current pos, toward the
			// bike; roll comes from vhcCamZGameOver.
			aNeed = Quaternion.LookRotation(BikeController.Instance.transform.position - posNeed).eulerAngles;
			aNeed.z = vhcCamZGameOver;
		}
		else if(type == eType.fix || type == eType.follow_fix)
		{
			aNeed = fixedAngle;
		}
		else if(type == eType.fix_followlook)
		{
			aNeed = Quaternion.LookRotation(tPos - fixedPos).eulerAngles;
		}
		else
		{
			// With the defaults, speed 20 gives a pitch halfway between 15 and 18 degrees, which
			// is 16.5.
			aNeed = Vector3.Lerp(vhcCamAngleWhenStopped, vhcCamAngle, Mathf.Clamp01(speed/40f)) ;
		}
		
		angles = Quaternion.Slerp(Quaternion.Euler(angles), Quaternion.Euler(aNeed), Time.deltaTime*2).eulerAngles;
		tr.eulerAngles = angles;
	}

	

	float fovNeed;
	void UpdateFov()
	{
		if(type == eType.fix || type == eType.follow_fix || type == eType.fix_followlook)
		{
			fovNeed = fixedFov;
		}
		else
		{
			// Lerp clamps its factor, so the target is 30 at rest and 40 at speed 50 or more;
			// speed 25 gives 35.
			fovNeed = Mathf.Lerp(30,40, speed/50f);
			inAirFovChange = 0;
		}

		fov += (fovNeed - fov)*Time.deltaTime *2;
		if(Camera.main != null)
			Camera.main.fieldOfView = fov;
	}

	float inAirFovChange;

	public void ResetAfterStory()
	{
		ResetFixed();
		if(postEffect != null)
			postEffect.Enable_SimpleOverlay = false;
		// This restores the transform saved in Awake; pos, angles and fov keep their values.
		tr.position = origiPos;
		tr.localRotation = origiRot;
	}
}
