using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Lets a unique player entry (the own profile, a friend) be dragged onto a seat. In the roster
/// only a sideways drag picks it up; dropped anywhere but on a seat it goes back where it was.
/// </summary>
public class PlayerDragHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public DragTriggerDir DragTriggerDir = DragTriggerDir.Horizontal;

	public bool Dragging { get; private set; }
	public Transform Origin { get; private set; }

	public void OnBeginDrag(PointerEventData eventData)
	{
		Dragging = DragTriggerDir == DragTriggerDir.Both || Mathf.Abs(eventData.delta.x) >= Mathf.Abs(eventData.delta.y);
		if (!Dragging)
		{
			return;
		}
		Origin = transform.parent;
		transform.SetParent(zfMonoBehaviourSingleton<MovementLayerManager>._.transform);
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (Dragging)
		{
			transform.position += (Vector3)eventData.delta;
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if (!Dragging)
		{
			return;
		}
		Dragging = false;
		if (transform.parent == zfMonoBehaviourSingleton<MovementLayerManager>._.transform)
		{
			transform.SetParent(Origin);
			transform.localPosition = Vector3.zero;
		}
	}
}
