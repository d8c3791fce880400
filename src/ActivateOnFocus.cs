/*
 * Shows the Focus object on gaining focus and hides it on losing focus; with no Focus set, it uses
 * and remembers its own object.
 */
using UnityEngine;

public class ActivateOnFocus : AFocus
{
	public GameObject Focus;

	public override void GainFocus()
	{
		if (Focus == null)
		{
			Focus = gameObject;
		}
		Focus.SetActive(true);
	}

	public override void LooseFocus()
	{
		if (Focus == null)
		{
			Focus = gameObject;
		}
		Focus.SetActive(false);
	}
}
