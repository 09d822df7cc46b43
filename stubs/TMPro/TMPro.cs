// Stand-in for TextMesh Pro (TMPro): text components that keep their text (rich-text tags as given) and colour.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] private string m_text = "";

        public virtual string text { get { return m_text; } set { m_text = value; } }

        public void SetText(string sourceText)
        {
            text = sourceText;
        }

        // The mesh renderer that draws the text; added when missing.
        public Renderer renderer { get { return GetComponent<Renderer>() ?? gameObject.AddComponent<MeshRenderer>(); } }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }
}
