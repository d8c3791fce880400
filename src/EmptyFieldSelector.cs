/*
 * Forwards pointer clicks on an empty field's die to the FieldComponent given in Setup; clicks
 * before Setup are ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EmptyFieldSelector : MonoBehaviour, IPointerClickHandler {

	FieldComponent field;
	
	public void Setup (FieldComponent field)
	{
		this.field = field;
	}

	public void OnPointerClick(PointerEventData pointerEventData)
	{
		if (field != null)
			field.SelectField();
	}
}
