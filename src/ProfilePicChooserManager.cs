/*
 * Builds a scrollable grid of selectable profile pictures, four per row, from the list that the
 * picture repository returns asynchronously. Each cell shows the tuple's texture, and clicking it
 * passes the tuple's first item to the profile manager's ImageChosen. In controller mode the cells
 * are also linked to their neighbours for navigation, the cancel button is pointed at the first
 * cell, and A or B on any cell hides the picker. Once the grid is built, the scroll view is moved
 * after a short delay.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProfilePicChooserManager : zfMonoBehaviourSingleton<ProfilePicChooserManager>
{
    public GameObject PicRowPrefab;
    public Transform PicContent;
    public ScrollRect ScrollRect;
    public Button CancelButton;

    /// <summary>
    /// Set before the asynchronous request starts, so a second Init while the list is still pending
    /// returns early and does not build a second grid.
    /// </summary>
    private bool initialized = false;
    public bool Shown = false;

    public void Init()
    {
        if (initialized)
            return;

        initialized = true;
        zfMonoBehaviourSingleton<ProfilePicsRepo>.Instance.GetAvailableProfilePics().Done(list =>
        {
            // Steps through the list one row at a time; for example, 10 pictures give rows at i =
            // 0, 4 and 8, and the last row keeps only 2 of its 4 cells.
            for (int i = 0; i < list.Count; i += 4)
            {
                // The row prefab needs at least four children, because GetChild(child) is called
                // for columns 0 through 3.
                var row = Instantiate(PicRowPrefab);
                for (int child = 0; child < 4; child++)
                {
                    var childobj = row.transform.GetChild(child).gameObject;
                    // A fresh local is declared on each iteration, so the click lambda below
                    // captures this cell's own index and not the loop variables.
                    int index = i + child;
                    if (index >= list.Count)
                    {
                        // Columns past the end of the list are removed from the final row.
                        Destroy(childobj);
                        continue;
                    }

                    childobj.GetComponent<RawImage>().texture = list[index].Item2;
                    childobj.GetComponent<Button>().onClick.AddListener(()=>zfMonoBehaviourSingleton<ProfileManagerBase>.Instance.ImageChosen(list[index].Item1));
                    // Up and down are set by the first two ReplaceNavigation arguments and left
                    // and right by the last two, as the pairs of calls below show.
                    if (InputTypeHelper.Controller)
                    {
                        //Set Up Navigations
                        if (PicContent.childCount > 0)
                        {
                            //Set up UP and Down
                            var prevRow = PicContent.GetChild(PicContent.childCount - 1);
                            // The last child of PicContent is still the previous row, because this
                            // row is parented only after all of its cells are wired.
                            if (prevRow.childCount > child)
                            {
                                var prevChildObj = prevRow.GetChild(child);
                                //This item up is the old item down
                                if (childobj.GetComponent<ControllerSelectable>() && prevChildObj.GetComponent<ControllerSelectable>())
                                {
                                    prevChildObj.GetComponent<ControllerSelectable>().ReplaceNavigation(null, childobj.GetComponent<ControllerSelectable>(), null, null);
                                    childobj.GetComponent<ControllerSelectable>().ReplaceNavigation(prevChildObj.GetComponent<ControllerSelectable>(), null, null, null); 
                                }
                                
                            }
                            
                        }

                        // Links the cell to its left neighbour in both directions.
                        if (child > 0)
                        {
                            //Sep X navigation, previous item R-Side is set to this item L-Side
                            var prevChildObj = row.transform.GetChild(child - 1);
                            if (childobj.GetComponent<ControllerSelectable>() && prevChildObj.GetComponent<ControllerSelectable>())
                            {
                                prevChildObj.GetComponent<ControllerSelectable>().ReplaceNavigation(null, null, null, childobj.GetComponent<ControllerSelectable>());
                                childobj.GetComponent<ControllerSelectable>().ReplaceNavigation(null, null, prevChildObj.GetComponent<ControllerSelectable>(), null);
                            }

                        }
                        
                        // The prefab's existing A and B handlers are cleared first, so only the
                        // hide-picker action runs.
                        childobj.GetComponent<ControllerSelectable>().OnA.RemoveAllListeners();
                        childobj.GetComponent<ControllerSelectable>().OnA.AddListener(() => zfMonoBehaviourSingleton<ProfileManagerBase>.Instance.HideProfilePicPicker());//Cancel Back Out of manager
                        childobj.GetComponent<ControllerSelectable>().OnB.RemoveAllListeners();
                        childobj.GetComponent<ControllerSelectable>().OnB.AddListener(() => zfMonoBehaviourSingleton<ProfileManagerBase>.Instance.HideProfilePicPicker());//Cancel Back Out of manager
                        
                    }
                }

                // Parenting happens after the loop, so the previous-row lookup above never sees
                // this row.
                row.transform.SetParent(PicContent);
                // SetParent keeps the world transform by default, so local scale and position are
                // reset afterwards.
                row.transform.localScale = new Vector3(1,1,1);
                row.transform.localPosition = new Vector3();
            }

            if (InputTypeHelper.Controller)
            {
                if (PicContent.childCount > 0)
                {
                    var firstRow = PicContent.GetChild(0);
                    if (firstRow.childCount > 0)
                    {
                        var childobj = firstRow.GetChild(0);
                        if (childobj.GetComponent<ControllerSelectable>() && CancelButton)
                        {
                            // All four directions from the cancel button lead to the first
                            // picture.
                            CancelButton.GetComponent<ControllerSelectable>().ReplaceNavigation(childobj.GetComponent<ControllerSelectable>(), childobj.GetComponent<ControllerSelectable>(), childobj.GetComponent<ControllerSelectable>(), childobj.GetComponent<ControllerSelectable>());
                        }
                    }
                }
                else if (CancelButton)
                {
                    // With no rows there is nothing to navigate to, so the cancel button's
                    // navigation is cleared.
                    CancelButton.GetComponent<ControllerSelectable>().RemoveNavigation();
                }
                
                if (PicContent.childCount >= 2)
                {
                    var lastRow = PicContent.GetChild(PicContent.childCount - 1);
                    var prevRow = PicContent.GetChild(PicContent.childCount - 2);

                    // (list.Count - 1) % 4 is the column of the last picture; for example, with 10
                    // pictures it is 1, so cells 1 to 3 of the row above get "down" pointing at
                    // column 1 of the last row.
                    if ((list.Count-1)%4 < lastRow.childCount)
                    {
                        var basechild = lastRow.GetChild((list.Count-1)%4);
                        for (int i = (list.Count-1)%4; i < prevRow.childCount; i++)
                        {
                            var child = prevRow.GetChild(i);
                            child.GetComponent<ControllerSelectable>().ReplaceNavigation(null, basechild.GetComponent<ControllerSelectable>(), null, null);    
                        }
                    }
                }
            }
            
            // (1, 1) is the top of the vertical range and the right of the horizontal range; it is
            // set after a 0.1 s delay, not immediately.
            Run.After(0.1f, () => { ScrollRect.normalizedPosition = new Vector2(1,1); });
        });
    }
}
