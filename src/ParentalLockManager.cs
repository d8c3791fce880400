using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A question for grown-ups in front of online features: the action runs only after the right
/// answer is entered. The question panel is this object.
/// </summary>
public class ParentalLockManager : zfMonoBehaviourSingleton<ParentalLockManager>
{
	public Text QuestionText;

	private Action passedAction;
	private int answer;

	protected override void Awake()
	{
		base.Awake();
		if (passedAction == null)
		{
			gameObject.SetActive(false);
		}
	}

	public void Init(Action passed)
	{
		passedAction = passed;
		int a = UnityEngine.Random.Range(11, 50);
		int b = UnityEngine.Random.Range(11, 50);
		answer = a + b;
		QuestionText.text = a + " + " + b + " = ?";
		gameObject.SetActive(true);
	}

	/// <summary>
	/// A wrong answer closes the question without running the action.
	/// </summary>
	public void AnswerEntered(string text)
	{
		var action = passedAction;
		passedAction = null;
		gameObject.SetActive(false);
		int value;
		if (action != null && int.TryParse(text.Trim(), out value) && value == answer)
		{
			action();
		}
	}
}
