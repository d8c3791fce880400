using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Lets a player entry that can sit in several seats (a guest, a computer player) be dragged onto
/// a seat: from the roster a copy is dragged and the entry stays; a seated copy is dragged itself.
/// In the roster only a sideways drag picks it up. A copy dropped anywhere but on a seat is
/// removed; a seated copy goes back to its seat.
/// </summary>
public class PlayerCopyDragHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public DragTriggerDir DragTriggerDir = DragTriggerDir.Horizontal;

	public GameObject Dragged { get; private set; }
	public Transform Origin { get; private set; }

	public void OnBeginDrag(PointerEventData eventData)
	{
		Dragged = null;
		if (DragTriggerDir != DragTriggerDir.Both && Mathf.Abs(eventData.delta.x) < Mathf.Abs(eventData.delta.y))
		{
			return;
		}
		Origin = transform.parent;
		var layer = zfMonoBehaviourSingleton<MovementLayerManager>._.transform;
		if (Origin != null && Origin.GetComponent<PlayerDropHandler>() != null)
		{
			Dragged = gameObject;
		}
		else
		{
			Dragged = Instantiate(gameObject);
			GetComponent<MenuPlayer>().ValueCopy(Dragged.GetComponent<MenuPlayer>());
			Dragged.transform.position = transform.position;
		}
		Dragged.transform.SetParent(layer);
	}

	public void OnDrag(PointerEventData eventData)
	{
		if (Dragged != null)
		{
			Dragged.transform.position += (Vector3)eventData.delta;
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		if (Dragged == null)
		{
			return;
		}
		var dragged = Dragged;
		Dragged = null;
		if (dragged.transform.parent != zfMonoBehaviourSingleton<MovementLayerManager>._.transform)
		{
			return;
		}
		if (dragged == gameObject)
		{
			dragged.transform.SetParent(Origin);
			dragged.transform.localPosition = Vector3.zero;
		}
		else
		{
			Destroy(dragged);
		}
	}
}
