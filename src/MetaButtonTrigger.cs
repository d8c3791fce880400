/*
 * Sends a pointer click on this object to one of three actions chosen by the serialized type:
 * reverting to the last stadium, showing tile info for entry 0, or opening the history.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MetaButtonTrigger : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    ButtonType type;

    public void OnPointerClick(PointerEventData pointerEventData)
    {
        switch (type)
        {
            case ButtonType.Undo:
                MainGameScreenManager.Instance.RevertToLastStadium();
                break;
            case ButtonType.Help:
                TileInfoController.Instance.ShowTileInfo(0);
                break;
            case ButtonType.History:
                HistoryManager.Instance.Show();
                break;
        }
    }

    public enum ButtonType
    {
        Undo,
        Help,
        History
    }
}
