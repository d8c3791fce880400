// Stand-in for TextMesh Pro: text components that hold their text; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = string.Empty;
        public virtual string text { get { return m_text; } set { m_text = value ?? string.Empty; } }
    }

    /// <summary>Text in the 3D scene.</summary>
    public class TextMeshPro : TMP_Text { }
}
