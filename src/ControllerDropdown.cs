/*
 * Dropdown whose opened list gets its items linked for controller navigation and focuses the item
 * of the current value.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControllerDropdown : Dropdown {

	protected override GameObject CreateDropdownList(GameObject template) {
		
		GameObject go = base.CreateDropdownList(template);
		
		Run.After(0.01f, ()=> {
			var cs = go.transform.GetComponentsInChildren<ControllerSelectable>();
			if (cs.Length > 0) {
				for (int i = 0; i < cs.Length; i++) {
					var current = cs[i];
					if (i > 0) {
						var prev = cs[i - 1];
						// Each adjacent pair is linked both ways, so the first and last items get
						// only one link each.
						prev.ReplaceNavigation(null,current, null, null);
						current.ReplaceNavigation(prev, null, null, null);
					}
				}
				// Indexes by the selected value, assuming list items appear in option order.
				FocusManager.Instance.RequestFocus(cs[value].gameObject);
				
			}
		});
		
		return go;
	}
}
