/*
 * While this object is the event system's current selection, it scrolls its ScrollRect's content
 * with the stick axes each frame.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ControllerScrollSelectable : ControllerSelectable
{
	public ScrollRect ScrollRect;

	public Vector2 Speed = new Vector2(1f, 1f);

	public void Update()
	{
		if (EventSystem.current.currentSelectedGameObject == gameObject)
		{
			float horizontal = Input.GetAxis("Horizontal");
			float vertical = Input.GetAxis("Vertical");
			// Axis values within 0.2 of zero are ignored. Movement is per frame and opposite the
			// stick, e.g. vertical 1 with Speed.y 1 lowers the content by one unit each frame.
			if (ScrollRect.horizontal && Math.Abs(horizontal) > 0.2f)
			{
				ScrollRect.content.localPosition += new Vector3(0f - horizontal * Speed.x, 0f);
			}
			if (ScrollRect.vertical && Math.Abs(vertical) > 0.2f)
			{
				ScrollRect.content.localPosition += new Vector3(0f, 0f - vertical * Speed.y);
			}
		}
	}
}
