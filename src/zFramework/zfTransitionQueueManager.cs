using System;
using System.Collections.Generic;

/// <summary>
/// Plays named screen transitions one after the other. A named transition starts the transitions
/// of its tweeners together and ends when the last of them ends (a name with nothing set up ends
/// on the next frame); then its callback runs and the next queued name starts.
/// </summary>
public class zfTransitionQueueManager : zfMonoBehaviourSingleton<zfTransitionQueueManager>
{
	[Serializable]
	public class Step
	{
		public zfUGUITweener Tweener;
		public string Transition;
	}

	[Serializable]
	public class Sequence
	{
		public string Name;
		public List<Step> Steps = new List<Step>();
	}

	public List<Sequence> Sequences = new List<Sequence>();

	public string Current { get; private set; }

	private readonly Queue<KeyValuePair<string, Action>> queue = new Queue<KeyValuePair<string, Action>>();

	public void Play(string name, Action onComplete = null)
	{
		queue.Enqueue(new KeyValuePair<string, Action>(name, onComplete));
		if (Current == null)
		{
			Next();
		}
	}

	private void Next()
	{
		if (queue.Count == 0)
		{
			Current = null;
			return;
		}
		var item = queue.Dequeue();
		Current = item.Key;
		var sequence = Sequences.Find(s => s.Name == item.Key);
		var steps = sequence != null ? sequence.Steps.FindAll(s => s.Tweener != null) : new List<Step>();
		bool finished = false;
		Action done = () =>
		{
			if (finished)
			{
				return;
			}
			finished = true;
			try
			{
				if (item.Value != null)
				{
					item.Value();
				}
			}
			finally
			{
				Next();
			}
		};
		if (steps.Count == 0)
		{
			Run.After(0f, done);
			return;
		}
		// A tweener that is switched off halfway never reports back; the queue goes on anyway
		// once the longest of its transitions is well over.
		float longest = 0f;
		foreach (var step in steps)
		{
			var transition = step.Tweener.Transitions.Find(t => t.Name == step.Transition);
			longest = Math.Max(longest, transition != null ? transition.Duration : step.Tweener.DefaultDuration);
		}
		Run.After(longest + 1f, done);
		int pending = steps.Count;
		foreach (var step in steps)
		{
			step.Tweener.StartTransition(step.Transition, () =>
			{
				if (--pending == 0)
				{
					done();
				}
			});
		}
	}
}
