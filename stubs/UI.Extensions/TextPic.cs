// Stand-in for the UI Extensions TextPic: a Text whose icon names stand for sprites shown inline; nothing is drawn.
using System;

namespace UnityEngine.UI.Extensions
{
    public class TextPic : Text
    {
        [Serializable]
        public struct IconName
        {
            public string name;
            public Vector2 scale;
        }

        public IconName[] inspectorIconList;
    }
}
