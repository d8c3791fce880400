using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A seat of the new-game screen. It holds at most one player entry (Content); a player entry
/// dropped on it takes the seat, and one already seated there goes back to the roster.
/// </summary>
public class PlayerDropHandler : MonoBehaviour, IDropHandler
{
	public GameObject Content { get; set; }
	public GameObject EmptyIndicator;

	public int SlotIndex
	{
		get { return Array.IndexOf(zfMonoBehaviourSingleton<NewGameManager>._.DropHandlers, this); }
	}

	public void CheckContent()
	{
		EmptyIndicator.SetActive(Content == null);
	}

	public void Clear()
	{
		if (Content != null)
		{
			Destroy(Content);
		}
		Content = null;
		CheckContent();
	}

	/// <summary>
	/// A unique entry that sat here goes back to the roster; a seated copy is removed.
	/// </summary>
	public void SwitchContent(GameObject newContent)
	{
		if (Content != null && Content != newContent)
		{
			var dragHandler = Content.GetComponent<PlayerDragHandler>();
			if (dragHandler != null)
			{
				Content.transform.SetParent(zfMonoBehaviourSingleton<NewGameManager>._.PlayerContainer);
				dragHandler.DragTriggerDir = DragTriggerDir.Horizontal;
			}
			else
			{
				Destroy(Content);
			}
		}
		Content = newContent;
		CheckContent();
	}

	public void OnDrop(PointerEventData eventData)
	{
		if (eventData.pointerDrag == null)
		{
			return;
		}
		GameObject moved = null;
		var dragHandler = eventData.pointerDrag.GetComponent<PlayerDragHandler>();
		var copyHandler = eventData.pointerDrag.GetComponent<PlayerCopyDragHandler>();
		if (dragHandler != null && dragHandler.Dragging)
		{
			moved = dragHandler.gameObject;
		}
		else if (copyHandler != null && copyHandler.Dragged != null)
		{
			moved = copyHandler.Dragged;
		}
		if (moved == null || moved.GetComponent<MenuPlayer>() == null)
		{
			return;
		}
		var newGameManager = zfMonoBehaviourSingleton<NewGameManager>._;
		var from = dragHandler != null ? dragHandler.Origin : copyHandler.Origin;
		var fromSeat = from != null ? from.GetComponent<PlayerDropHandler>() : null;
		if (fromSeat != null && fromSeat != this)
		{
			fromSeat.Content = null;
			fromSeat.CheckContent();
			newGameManager.SetPlayer(null, fromSeat.SlotIndex);
		}
		if (copyHandler != null && fromSeat == null)
		{
			var button = moved.GetComponent<UnityEngine.UI.Button>();
			button.onClick.AddListener(() => newGameManager.PlayerClicked(moved));
		}
		SwitchContent(moved);
		moved.transform.SetParent(transform);
		moved.transform.localPosition = Vector3.zero;
		if (dragHandler != null)
		{
			dragHandler.DragTriggerDir = DragTriggerDir.Both;
		}
		else
		{
			moved.GetComponent<PlayerCopyDragHandler>().DragTriggerDir = DragTriggerDir.Both;
		}
		newGameManager.SetPlayer(moved.GetComponent<MenuPlayer>(), SlotIndex);
		zfMonoBehaviourSingleton<SoundManager>.Instance.Play("Drop");
	}
}
