/*
 * Adds no members; all of its behaviour comes from the zfMonoBehaviourSingleton base.
 */
using SuperStarfighter;
using UnityEngine;
using UnityEngine.UI;

public class MenuMaskHelper : zfMonoBehaviourSingleton<MenuMaskHelper>
{

}
