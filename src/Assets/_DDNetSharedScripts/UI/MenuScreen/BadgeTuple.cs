using System;
using UnityEngine.UI;

namespace Assets._DDNetSharedScripts.UI.MenuScreen
{
    /// <summary>
    /// A game's badge on a profile: lit when the profile has the game with this prefix.
    /// </summary>
    [Serializable]
    public class BadgeTuple
    {
        public string Prefix;
        public Image Image;
    }
}
