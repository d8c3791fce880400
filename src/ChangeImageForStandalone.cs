/*
 * Exposes a PcSprite field to the inspector; Start is empty.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ChangeImageForStandalone : MonoBehaviour
{
    public Sprite PcSprite;

    void Start()
    {
    }
}
