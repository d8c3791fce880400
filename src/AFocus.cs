/*
 * Abstract component base; subclasses decide what happens when they gain or lose focus.
 */
using UnityEngine;

public abstract class AFocus : MonoBehaviour
{
	public abstract void GainFocus();

	public abstract void LooseFocus();
}
