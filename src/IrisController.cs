/*
 * Drives a two-stage board transition: blade transforms turn on Y between a closed angle of 18 and
 * an open angle of -43, the map transform slides and turns on Y, and a shadow sprite shifts
 * between two colors. Init sets the closed pose, with blades at 18 and the map at y -16 turned 60
 * degrees. ShowMap plays the opening after a delay. Activate closes the blades over a sinking map,
 * runs a callback, then reopens them. Both run as coroutines that hold Animating true while
 * running and resolve a Deferred at the end, so callers chain on the returned Promise.
 */
using System.Collections;
using System.Collections.Generic;
using Promises;
using UnityEngine;

public class IrisController : zfMonoBehaviourSingleton<IrisController> {


	[SerializeField]
	private Transform[] blades;

	[SerializeField]
	private Transform map;

	[SerializeField]
	private AnimationCurve anim;

	[SerializeField]
	private SpriteRenderer shadow;

	[SerializeField]
	private Color noShadow;

	[SerializeField]
	private Color fullShadow;

	public bool Animating { get; private set; }

	public void Init() {
		for(int i = 0; i < blades.Length; i++) {
			blades[i].localEulerAngles = 18 * Vector3.up;
		}

		map.localPosition = new Vector3(13f, -16f, .74f);
		map.localEulerAngles = 60f * Vector3.up;
	}

	/// <summary>
	/// Schedules the opening through Run.After and advances the caller's delay by 0.35 s, so a next
	/// step timed off the same variable starts 0.35 s later while this animation is still running.
	/// </summary>
	public Promise ShowMap(ref float delay) {
		var def = new Deferred();

		Run.After(delay, () => {
			StartCoroutine(ShowMapAnimation(def));
		}
		);

		delay += .35f;
		return def.Promise();
	}

	private IEnumerator ShowMapAnimation(Deferred def) {
		Animating = true;

		shadow.color = fullShadow;

		// The start height is forced to -16 and the end to -1.5, and the end angle is 60 degrees
		// lower, so from Init's pose the map turns from 60 to 0 while rising.
		Vector3 mapStartPos = map.localPosition;
		mapStartPos.y = -16f;
		Vector3 mapStartAngles = map.localEulerAngles;

		Vector3 mapEndPos = mapStartPos;
		mapEndPos.y = -1.5f;
		Vector3 mapEndAngles = mapStartAngles;
		mapEndAngles.y -= 60f;

		Vector3 bladeCloseAngle = Vector3.up * 18f;
		Vector3 bladeOpenAngle = Vector3.up * -43f;

		float timer = 0f;
		float bladeTimer = 0f;

		Go.to(shadow, .8f, new GoTweenConfig().colorProp("color", noShadow));
		zfMonoBehaviourSingleton<SoundManager>.Instance.Play("BoardComesUp");
		while(timer < 1f || bladeTimer < 1f) {
			if(bladeTimer < 1f) {
				bladeTimer += Time.deltaTime;
				for(int i = 0; i < blades.Length; i++) {
					blades[i].localEulerAngles = Vector3.Lerp(bladeCloseAngle, bladeOpenAngle , anim.Evaluate(bladeTimer));
				}
			}
			// The map waits until the blades are 0.2 s in, so the loop ends about 1.2 s after
			// start; Vector3.Lerp clamps its factor, so a timer past 1 lands exactly on the end
			// pose.
			if(bladeTimer > .2f) {
				timer += Time.deltaTime;
				map.localPosition = Vector3.Lerp(mapStartPos, mapEndPos, timer);
				map.localEulerAngles = Vector3.Lerp(mapStartAngles, mapEndAngles , timer);
			}
			yield return 0;
		}
		yield return 0;
		def.Resolve();
		Animating = false;
	}


	public Promise Activate(System.Action action) {
		var def = new Deferred();
		StartCoroutine(IrisAnimation(action, def));
		return def.Promise();
	}

	private IEnumerator IrisAnimation(System.Action action, Deferred def) {
		Animating = true;

		shadow.color = noShadow;

		Vector3 mapStartPos = map.localPosition;
		mapStartPos.y = -1.5f;
		Vector3 mapStartAngles = map.localEulerAngles;

		Vector3 mapEndPos = mapStartPos;
		mapEndPos.y = -16f;
		Vector3 mapEndAngles = mapStartAngles;
		mapEndAngles.y -= 60f;

		// The rise in the second half starts 60 degrees above the start angle rather than at the
		// -60 the map sank to, so the map comes back turning the same way it left.
		Vector3 mapEndAngles2 = mapStartAngles;
		mapEndAngles2.y += 60f;


		Vector3 bladeOpenAngle = Vector3.up * -43f;
		Vector3 bladeCloseAngle = Vector3.up * 18f;

		float timer = 0f;
		float bladeTimer = 0f;

		zfMonoBehaviourSingleton<SoundManager>.Instance.Play("BoardComesUp");

		Run.After(.5f, () => {
			Go.to(shadow, .7f, new GoTweenConfig().colorProp("color", fullShadow));
		});

		while(timer < 1f || bladeTimer < 1f) {
			if(timer < 1f) {
				timer += Time.deltaTime;
				map.localPosition = Vector3.Lerp(mapStartPos, mapEndPos, timer);
				map.localEulerAngles = Vector3.Lerp(mapStartAngles, mapEndAngles, timer);
			}
			// Blades begin closing once the map is 0.4 s into sinking.
			if(timer > 0.4f) {
				bladeTimer += Time.deltaTime;
				for(int i = 0; i < blades.Length; i++) {
					blades[i].localEulerAngles = Vector3.Lerp(bladeOpenAngle, bladeCloseAngle, anim.Evaluate(bladeTimer));
				}
			}
			yield return 0;
		}
		yield return new WaitForSeconds(.2f);
		// Both timers must be zeroed here; otherwise the second loop's condition is already false
		// and the reopening is skipped.
		timer = 0f;
		bladeTimer = 0f;

		// The callback runs while the blades sit closed, between the two 0.2 s waits.
		Run.After(0f, action);

		yield return new WaitForSeconds(.2f);
		Go.to(shadow, .7f, new GoTweenConfig().colorProp("color", noShadow));
		zfMonoBehaviourSingleton<SoundManager>.Instance.Play("BoardComesUp");

		while(timer < 1f || bladeTimer < 1f) {
			if(bladeTimer < 1f) {
				bladeTimer += Time.deltaTime;
				for(int i = 0; i < blades.Length; i++) {
					blades[i].localEulerAngles = Vector3.Lerp(bladeCloseAngle, bladeOpenAngle, anim.Evaluate(bladeTimer));
				}
			}
			if(bladeTimer > .2f) {
				timer += Time.deltaTime;
				map.localPosition = Vector3.Lerp(mapEndPos, mapStartPos, timer);
				map.localEulerAngles = Vector3.Lerp(mapEndAngles2, mapStartAngles, timer);
			}
			yield return 0;
		}
		yield return 0;
		def.Resolve();
		Animating = false;
	}
}
