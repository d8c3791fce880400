// Stand-in for TextMesh Pro: text components that hold their text and styling; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = string.Empty;
        public virtual string text { get { return m_text; } set { m_text = value ?? string.Empty; } }
        [field: SerializeField] public float fontSize { get; set; } = 36;
        public void SetText(string sourceText) { text = sourceText; }
        public override string ToString() { return m_text; }
    }

    /// <summary>Text in the 3D scene.</summary>
    public class TextMeshPro : TMP_Text { }

    /// <summary>Text on a UI canvas.</summary>
    public class TextMeshProUGUI : TMP_Text { }
}
