using System.Collections.Generic;
using I2.Loc;
using Promises;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the tutorial texts in the corners of the game screen, pulses the things they talk about,
/// and moves the tutorial on (MainGameScreenManager.AdvanceTutorial runs the next step). Game
/// display steps can be held until the player has moved the tutorial on (HoldPromise).
/// </summary>
public class TutorialManager : zfMonoBehaviourSingleton<TutorialManager>
{
	public enum Corner
	{
		TopLeft,
		TopRight,
		BotLeft,
		BotRight
	}

	public Text TopLeftText;
	public Text TopRightText;
	public Text BotLeftText;
	public Text BotRightText;
	public Button NextButton;
	public Button SkipButton;
	public float PulseSpeed = 2f;

	public string CurrentTerm { get; private set; }
	public bool Ended { get; private set; }

	private class PulseTarget
	{
		public Transform Target;
		public Vector3 OriginalScale;
		public float From;
		public float To;
	}

	private readonly List<Deferred> holds = new List<Deferred>();
	private readonly List<PulseTarget> pulses = new List<PulseTarget>();

	protected override void Awake()
	{
		base.Awake();
		// The button first lets a held game step go on; once nothing is held it moves the tutorial on.
		NextButton.onClick.AddListener(() =>
		{
			if (holds.Count > 0)
			{
				Advance();
			}
			else
			{
				AdvanceTutorial();
			}
		});
		SkipButton.onClick.AddListener(EndOfTutorial);
	}

	public void Init()
	{
		Ended = false;
		Hide();
		StopPulse();
		ReleaseHolds();
	}

	/// <summary>
	/// Shows the text of term in a corner. hideOthers takes the other corners' texts away first;
	/// showNext offers the button that moves the tutorial on (otherwise a game action does),
	/// showSkip the one that ends it.
	/// </summary>
	public void ShowTutorial(Corner corner, string term, bool characterLeft, bool hideOthers, bool showNext = true, bool showSkip = false, int size = 1)
	{
		if (hideOthers)
		{
			Hide();
		}
		CurrentTerm = term;
		var text = CornerText(corner);
		text.text = ScriptLocalization.Get(term);
		text.gameObject.SetActive(true);
		NextButton.gameObject.SetActive(showNext);
		SkipButton.gameObject.SetActive(showSkip);
	}

	public void Hide()
	{
		foreach (Corner corner in System.Enum.GetValues(typeof(Corner)))
		{
			CornerText(corner).gameObject.SetActive(false);
		}
		NextButton.gameObject.SetActive(false);
		SkipButton.gameObject.SetActive(false);
		CurrentTerm = null;
	}

	/// <summary>
	/// Moves the tutorial on: the texts shown go away first (unless hide is false), then the next
	/// step runs. Callers that also let a held step go on call Advance themselves.
	/// </summary>
	public void AdvanceTutorial(bool hide = true)
	{
		StopPulse();
		if (hide)
		{
			Hide();
		}
		Run.After(hide ? zfMonoBehaviourSingleton<ParameterHolder>._.GUIMovementDuration : 0f, () =>
		{
			if (!Ended && zfMonoBehaviourSingleton<MainGameScreenManager>._.InTutorial)
			{
				zfMonoBehaviourSingleton<MainGameScreenManager>._.AdvanceTutorial();
			}
		});
	}

	/// <summary>
	/// Lets the held game steps go on.
	/// </summary>
	public void Advance()
	{
		ReleaseHolds();
	}

	/// <summary>
	/// At the given step of the given tutorial, the promise waits for the next advance; otherwise
	/// (or once the tutorial is over) it is resolved at once.
	/// </summary>
	public Promise HoldPromise(int tutorial, int step = 1)
	{
		var deferred = new Deferred();
		var screen = zfMonoBehaviourSingleton<MainGameScreenManager>._;
		if (Ended || !screen.InTutorial || screen.Tutorial != tutorial || screen.TutorialStep != step)
		{
			deferred.Resolve();
		}
		else
		{
			holds.Add(deferred);
		}
		return deferred.Promise();
	}

	public void Pulse(List<Transform> targets, float from = 1f, float to = 1.2f)
	{
		foreach (var target in targets)
		{
			if (target == null)
			{
				continue;
			}
			var pulse = pulses.Find(p => p.Target == target);
			if (pulse == null)
			{
				pulse = new PulseTarget { Target = target, OriginalScale = target.localScale };
				pulses.Add(pulse);
			}
			pulse.From = from;
			pulse.To = to;
		}
	}

	public void StopPulse()
	{
		foreach (var pulse in pulses)
		{
			if (pulse.Target != null)
			{
				pulse.Target.localScale = pulse.OriginalScale;
			}
		}
		pulses.Clear();
	}

	/// <summary>
	/// The tutorial is over: everything it shows goes away and the player is taken back to the
	/// main menu (held steps are dropped with the game, see DropHolds).
	/// </summary>
	public void EndOfTutorial()
	{
		Ended = true;
		Hide();
		StopPulse();
		zfMonoBehaviourSingleton<MainGameScreenManager>._.ToMainMenuClicked();
	}

	/// <summary>
	/// The game on screen is left: its held steps never go on. True when one was held.
	/// </summary>
	public bool DropHolds()
	{
		bool held = holds.Count > 0;
		holds.Clear();
		return held;
	}

	private void Update()
	{
		float t = Mathf.PingPong(Time.time * PulseSpeed, 1f);
		foreach (var pulse in pulses)
		{
			if (pulse.Target != null)
			{
				pulse.Target.localScale = Vector3.one * Mathf.Lerp(pulse.From, pulse.To, t);
			}
		}
	}

	private void ReleaseHolds()
	{
		var released = holds.ToArray();
		holds.Clear();
		foreach (var hold in released)
		{
			hold.Resolve();
		}
	}

	private Text CornerText(Corner corner)
	{
		switch (corner)
		{
			case Corner.TopLeft:
				return TopLeftText;
			case Corner.TopRight:
				return TopRightText;
			case Corner.BotLeft:
				return BotLeftText;
			default:
				return BotRightText;
		}
	}
}
