/*
 * Edits a Selectable's explicit navigation targets. Set overwrites only the directions given as
 * non-null, Reset clears only the flagged ones, and the All variants apply to all four directions.
 * The navigation mode is left unchanged, and these targets only take effect in Explicit mode.
 */
using UnityEngine;
using UnityEngine.UI;

public static class NavigationHelper
{
    public static void Set(Selectable selectable, 
        Selectable up = null,
        Selectable down = null,
        Selectable left = null,
        Selectable right = null)
    {
        // Navigation is a struct, so a copy is edited and then assigned back; without the
        // assignment the changes would be lost.
        var nav = selectable.navigation;

        // Null means "leave as is", so Set cannot clear a direction; use Reset for that.
        if (up != null)
        {
            nav.selectOnUp = up;
        }
        if (down != null)
        {
            nav.selectOnDown = down;
        }
        if (left != null)
        {
            nav.selectOnLeft = left;
        }
        if (right != null)
        {
            nav.selectOnRight = right;
        }
        
        selectable.navigation = nav;
    }

    public static void SetAll(Selectable selectable, Selectable target)
    {
        Set(selectable, target, target, target, target);
    }

    public static void Reset(Selectable selectable, 
        bool up = false,
        bool down = false,
        bool left = false,
        bool right = false)
    {
        // Same copy-and-assign pattern as in Set; directions whose flag is false keep their
        // targets.
        var nav = selectable.navigation;

        if (up)
        {
            nav.selectOnUp = null;
        }
        if (down)
        {
            nav.selectOnDown = null;
        }
        if (left)
        {
            nav.selectOnLeft = null;
        }
        if (right)
        {
            nav.selectOnRight = null;
        }

        selectable.navigation = nav;
    }

    public static void ResetAll(Selectable selectable)
    {
        Reset(selectable, true, true, true, true);
    }
}
