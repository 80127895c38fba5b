/*
 * Fills one mission row of a menu screen. SetToBeforeMatch shows the state saved before the last
 * match and SetToAfterMatch shows the current state; Animate then tweens the progress between two
 * values and brings back the skip button. SetProgress draws texts, bar and lens from a value and
 * its maximum using the mission stored by the last Set call, so a Set call must come before
 * Animate.
 */
using UnityEngine;
using System.Collections;

public class MissionElement : MonoBehaviour {

	/// <summary>
	/// At 1 per second, an Animate tween lasts about one second.
	/// </summary>
	const float SPEED = 1;

	public GameObject goInProgress;
	public GameObject goCompleted;

	public TextMesh txt_title;
	public TextMesh txt_progress;
	public TextMesh txt_progress_max;
	public Transform btn_skip;
	public TextMesh txt_skip_price;

	public Progressbar pb_progress;
	public Transform pb_progress_lens;

	private MissionSystem.Mission mission;

	private int titleWidth = 500;
	private int titleHeight = 60;
	private float maxCharSize = 4.7f;


	public void SetToBeforeMatch(MissionSystem.Mission mission, int idx)
	{
		this.mission = mission;
		// Completion is judged against the level saved before the match, not the current one.
		bool isCompleted = MissionSystem.IsMissionFinishedBeforeMatch(MissionSystem.levelBeforeMatch, idx);

		goInProgress.SetActive(!isCompleted);
		goCompleted.SetActive(isCompleted);

		txt_title.SetText(mission.ToString(),maxCharSize, titleWidth, titleHeight);

		// Skipping is hidden before the match; the price still comes from the pre-match level.
		btn_skip.gameObject.SetActive(false);
		txt_skip_price.SetText("$"+Util.FormatCash( MissionSystem.GetSkipPrice(MissionSystem.levelBeforeMatch) ) );

		SetProgress(MissionSystem.missionParamsBeforeMatch[idx], mission.paramReach, false);

		Debug.Log("BEFORE MATCH - "+mission.ToString()+" "+MissionSystem.missionParamsBeforeMatch[idx]);
	}

	public void SetToAfterMatch(MissionSystem.Mission mission, float progress, bool isCompleted, bool isCompletedNow)
	{
		this.mission = mission;

		Debug.Log("SET AFTER - "+mission.ToString()+" "+(isCompleted && isCompletedNow ));
		// The effect plays only when the mission was completed during this match.
		if(isCompleted && isCompletedNow) {
			PlayEffect();
		}

		goInProgress.SetActive(!isCompleted);
		goCompleted.SetActive(isCompleted);

		txt_title.SetText(mission.ToString(),maxCharSize, titleWidth, titleHeight);

		SetProgress(progress, mission.paramReach, false);

		// After the match, the skip price follows the user's current mission level.
		txt_skip_price.SetText("$"+Util.FormatCash( MissionSystem.GetSkipPrice(User.MissionLevel) ) );

		// Rows without a mission never offer a skip.
		btn_skip.gameObject.SetActive(mission.type!=MissionSystem.Mission.eType.nomission);
	}

	public void PlayEffect()
	{
		// Unity's equality treats a destroyed object as null, so a late call does nothing.
		if(this == null || gameObject == null) {
			return;
		}

		Animation anim = GetComponent<Animation>();
		if(anim == null) {
			return;
		}
		anim.Play();
		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Menu_Mission_Complete_01);
	}

	public IEnumerator Animate(float progressFrom, float progressTo, float maxProgress)
	{
		// With nothing to tween, skip is offered only while progress is below the maximum.
		if(Mathf.Approximately(progressFrom, progressTo) ) {
			if(progressTo < maxProgress && btn_skip!=null) {
				btn_skip.gameObject.SetActive( mission.type!=MissionSystem.Mission.eType.nomission );
			}
			yield break;
		}
		btn_skip.gameObject.SetActive(false);

		SoundManager.Instance.Play2D(SoundManager.eSoundClip2D.GUI_Progress_01,11);

		float t = 0;
		while(t<1f) {
			t += SPEED * Time.deltaTime;
			float p = Mathf.Lerp(progressFrom, progressTo, t);
			SetProgress(p, maxProgress, true);
			yield return 0;
		}
		btn_skip.gameObject.SetActive( mission.type!=MissionSystem.Mission.eType.nomission );
	}



	private void SetProgress(float progress, float maxProgress, bool isAnimating)
	{
		txt_progress.SetText( mission.ToStringParam(progress) );
		txt_progress_max.SetText( mission.ToStringParam(maxProgress) );

		// The bar shows the ratio, so 30 of 60 fills half of it.
		pb_progress.SetProgress(progress / maxProgress);

		Vector3 pos = pb_progress_lens.localPosition;
		if(progress>0) {
			// The lens moves across x from -280 to 280, then 20 is added. At 30 of 60, x is 0 + 20
			// = 20.
			pos.x = Mathf.Lerp(-280, 280, progress/maxProgress);
		}
		else {
			// With zero progress, the lens is parked at x 10000, off the visible bar.
			pos.x = 10000;
		}
		pb_progress_lens.localPosition = pos + Vector3.right*20;
	}

	public void DisableSkip()
	{
		btn_skip.gameObject.SetActive(false);
	}
}
