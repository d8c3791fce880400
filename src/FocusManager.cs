/*
 * Keeps a stack of focus requests ordered by priority and makes the top one the EventSystem's
 * selected object each frame. Components such as ControllerSelectable request, revoke or move
 * focus. Each call first prunes requests whose GameObject was destroyed, then edits the list, and
 * the last element is what Update selects. Update does nothing while InputTypeHelper reports the
 * pointer active, which leaves pointer selection alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public class FocusManager : zfMonoBehaviourSingleton<FocusManager>
{
	/// <summary>
	/// Priority ascends from front to back, and equal priorities are ordered by
	/// HierarchyHelper.IsInFrontOf. The same object may appear again at a different priority.
	/// </summary>
	private List<FocusRequest> focusRequests = new List<FocusRequest>();
	public bool LogFocus = false;

	void Update()
	{
		if(InputTypeHelper.Instance.PointerActive)
		{
			return;
		}
		RemoveArtifacts();
		// With no requests this sets the selection to null, clearing any selection made elsewhere.
		if (EventSystem.current.currentSelectedGameObject != GetPrioritisedGameObject())
		{
			EventSystem.current.SetSelectedGameObject(GetPrioritisedGameObject());
		}
	}

	public GameObject GetPrioritisedGameObject()
	{
		if (focusRequests.Count == 0)
		{
			return null;
		}
		return focusRequests[focusRequests.Count - 1].GameObject;
	}

	public void RequestFocus(GameObject gameObject, int priority = 0)
	{
		if (!gameObject)
		{
			return;
		}
		RemoveArtifacts();
		AddFocusRequest(gameObject, priority);
		// Logs names from bottom to top of the stack; the pruning above keeps destroyed objects
		// out of this log.
		if (LogFocus)
		{
			Debug.Log("focus: " + string.Join(", ", Array.ConvertAll(focusRequests.ToArray(), focusRequest => focusRequest.GameObject.transform.name)));
		}
	}

	public void RequestFocus(GameObject gameObject)
	{
		RequestFocus(gameObject, 0);
	}

	/// <summary>
	/// Removes only the request that matches both the object and the priority.
	/// </summary>
	public void RevokeFocus(GameObject gameObject, int priority = 0)
	{
		if (!gameObject)
		{
			return;
		}
		RemoveArtifacts();
		RemoveFocusRequest(gameObject, priority);
		if (LogFocus)
		{
			Debug.Log("focus: " + string.Join(", ", Array.ConvertAll(focusRequests.ToArray(), focusRequest => focusRequest.GameObject.transform.name)));
		}
	}

	/// <summary>
	/// Revokes and then requests, so from == to just reinserts the object at this priority.
	/// </summary>
	public void MoveFocus(GameObject from, GameObject to, int priority = 0)
	{
		if (!from || !to)
		{
			return;
		}
		RevokeFocus(from, priority);
		RequestFocus(to, priority);
	}

	/// <summary>
	/// Drops every request, at any priority, for the object or for any transform that IsChildOf it.
	/// </summary>
	public void RevokeAllFocus(GameObject gameObject)
	{
		if (!gameObject)
		{
			return;
		}
		RemoveArtifacts();
		RemoveAllFocusRequests(gameObject);
		if (LogFocus)
		{
			Debug.Log("focus: " + string.Join(", ", Array.ConvertAll(focusRequests.ToArray(), focusRequest => focusRequest.GameObject.transform.name)));
		}
	}

	private void RemoveArtifacts()
	{
		// Walks backwards so RemoveAt does not shift entries not yet visited; Unity's == null also
		// catches destroyed GameObjects.
		for (int i = focusRequests.Count - 1; i >= 0; i--)
		{
			if(focusRequests[i] == null || focusRequests[i].GameObject == null)
			{
				focusRequests.RemoveAt(i);
			}
		}
	}

	public void RevokeAllFocusSelf(GameObject gameObject)
	{
		if (!gameObject)
		{
			return;
		}
		RemoveArtifacts();
		RemoveAllFocusRequestsSelf(gameObject);
		if (LogFocus)
		{
			Debug.Log("focus: " + string.Join(", ", Array.ConvertAll(focusRequests.ToArray(), focusRequest => focusRequest.GameObject.transform.name)));
		}
	}

	public void RevokeAllFocusInChildren(GameObject gameObject)
	{
		if (!gameObject)
		{
			return;
		}
		RemoveArtifacts();
		RemoveAllFocusRequestsInChildren(gameObject);
		if (LogFocus)
		{
			Debug.Log("focus: " + string.Join(", ", Array.ConvertAll(focusRequests.ToArray(), focusRequest => focusRequest.GameObject.transform.name)));
		}
	}

	private void AddFocusRequest(FocusRequest focusRequest)
	{
		// Scans from the top down and inserts just above the first entry of lower priority, or of
		// equal priority that the new object IsInFrontOf. Meeting the same object at the same
		// priority adds nothing, and reaching the bottom inserts at index 0. Example: [A(0), B(2)]
		// plus C(1) passes B and lands after A, giving [A, C, B].
		for (int i = focusRequests.Count - 1; i >= 0; i--)
		{
			if (focusRequest.Priority == focusRequests[i].Priority)
			{
				if (focusRequest.GameObject == focusRequests[i].GameObject)
				{
					return;
				}
				if (HierarchyHelper.IsInFrontOf(focusRequest.GameObject, focusRequests[i].GameObject))
				{
					focusRequests.Insert(i + 1, focusRequest);
					return;
				}
			}
			if (focusRequest.Priority > focusRequests[i].Priority)
			{
				focusRequests.Insert(i + 1, focusRequest);
				return;
			}
		}
		focusRequests.Insert(0, focusRequest);
	}

	private void AddFocusRequest(GameObject gameObject, int priority)
	{
		AddFocusRequest(new FocusRequest(gameObject, priority));
	}

	private void RemoveFocusRequest(GameObject gameObject, int priority)
	{
		focusRequests.RemoveAll(focusRequest => focusRequest.GameObject == gameObject && focusRequest.Priority == priority);
	}

	private void RemoveAllFocusRequests(GameObject gameObject)
	{
		focusRequests.RemoveAll(focusRequest => focusRequest.GameObject == gameObject || focusRequest.GameObject.transform.IsChildOf(gameObject.transform));
	}

	private void RemoveAllFocusRequestsSelf(GameObject gameObject)
	{
		focusRequests.RemoveAll(focusRequest => focusRequest.GameObject == gameObject);
	}

	private void RemoveAllFocusRequestsInChildren(GameObject gameObject)
	{
		focusRequests.RemoveAll(focusRequest => focusRequest.GameObject.transform.IsChildOf(gameObject.transform));
	}

	private class FocusRequest
	{
		public readonly GameObject GameObject;
		public readonly int Priority;

		public FocusRequest(GameObject gameObject, int priority)
		{
			GameObject = gameObject;
			Priority = priority;
		}
	}
}
