using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves a UI element between named states ("Enter", "Exit", ...). Each transition that the scene
/// sets up tweens the anchored position, the scale and (with a CanvasGroup) the alpha to its
/// values; the callback runs when it ends. A name with no transition set up only takes its time.
/// </summary>
public class zfUGUITweener : MonoBehaviour
{
	[Serializable]
	public class Transition
	{
		public string Name;
		public float Duration = 0.3f;
		public bool Move;
		public Vector2 AnchoredPosition;
		public bool Scale;
		public Vector3 LocalScale = Vector3.one;
		public bool Fade;
		public float Alpha = 1f;
	}

	public List<Transition> Transitions = new List<Transition>();
	public float DefaultDuration = 0.3f;

	public string CurrentTransition { get; private set; }
	public bool Running { get; private set; }

	private int started;

	public void StartTransition(string name, Action onComplete = null)
	{
		CurrentTransition = name;
		var transition = Transitions.Find(t => t.Name == name);
		int id = ++started;
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine(Tween(id, transition, onComplete));
			return;
		}
		Running = false;
		Apply(transition, 1f, Vector2.zero, Vector3.one, 1f);
		if (onComplete != null)
		{
			onComplete();
		}
	}

	/// <summary>
	/// A transition that another one replaces stops where it is; its callback still runs.
	/// </summary>
	private IEnumerator Tween(int id, Transition transition, Action onComplete)
	{
		Running = true;
		float duration = transition != null ? transition.Duration : DefaultDuration;
		var rect = transform as RectTransform;
		Vector2 fromPosition = rect != null ? rect.anchoredPosition : Vector2.zero;
		Vector3 fromScale = transform.localScale;
		var group = GetComponent<CanvasGroup>();
		float fromAlpha = group != null ? group.alpha : 1f;
		for (float time = 0f; time < duration; time += Time.deltaTime)
		{
			Apply(transition, time / duration, fromPosition, fromScale, fromAlpha);
			yield return null;
			if (id != started)
			{
				break;
			}
		}
		if (id == started)
		{
			Apply(transition, 1f, fromPosition, fromScale, fromAlpha);
			Running = false;
		}
		if (onComplete != null)
		{
			onComplete();
		}
	}

	private void Apply(Transition transition, float t, Vector2 fromPosition, Vector3 fromScale, float fromAlpha)
	{
		if (transition == null)
		{
			return;
		}
		var rect = transform as RectTransform;
		if (transition.Move && rect != null)
		{
			rect.anchoredPosition = Vector2.Lerp(fromPosition, transition.AnchoredPosition, t);
		}
		if (transition.Scale)
		{
			transform.localScale = Vector3.Lerp(fromScale, transition.LocalScale, t);
		}
		var group = GetComponent<CanvasGroup>();
		if (transition.Fade && group != null)
		{
			group.alpha = Mathf.Lerp(fromAlpha, transition.Alpha, t);
		}
	}
}
