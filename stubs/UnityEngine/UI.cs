// Stand-in for the Unity engine: the legacy UI components (Text, Image, Button, Slider, Scrollbar,
// ScrollRect, HorizontalLayoutGroup), the mesh modification pipeline (Graphic, BaseMeshEffect,
// VertexHelper, UIVertex) and UnityEvent. Text builds one quad per character, newlines included,
// with a fixed advance of half the font size, and hands it to the mesh effects on its object.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft, UpperCenter, UpperRight,
        MiddleLeft, MiddleCenter, MiddleRight,
        LowerLeft, LowerCenter, LowerRight
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> m_Listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            m_Listeners.Add(call);
        }

        public void RemoveAllListeners()
        {
            m_Listeners.Clear();
        }

        public void Invoke()
        {
            foreach (UnityAction call in m_Listeners.ToArray())
                call();
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public struct UIVertex
    {
        public Vector3 position;
    }

    public class VertexHelper
    {
        private readonly List<UIVertex> m_Verts = new List<UIVertex>();
        private readonly List<int> m_Indices = new List<int>();

        public int currentVertCount
        {
            get { return m_Verts.Count; }
        }

        public void Clear()
        {
            m_Verts.Clear();
            m_Indices.Clear();
        }

        public void AddVert(UIVertex v)
        {
            m_Verts.Add(v);
        }

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
            m_Indices.Add(idx0);
            m_Indices.Add(idx1);
            m_Indices.Add(idx2);
        }

        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in m_Indices)
                stream.Add(m_Verts[i]);
        }

        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            foreach (UIVertex v in verts)
            {
                m_Indices.Add(m_Verts.Count);
                m_Verts.Add(v);
            }
        }
    }

    public abstract class Graphic : MonoBehaviour
    {
        public virtual Color color { get; set; } = Color.white;

        // The triangle stream of the last rebuild, after the mesh effects: six vertices per quad.
        public List<UIVertex> vertices { get; } = new List<UIVertex>();

        public virtual void SetVerticesDirty()
        {
            var vh = new VertexHelper();
            OnPopulateMesh(vh);
            foreach (BaseMeshEffect effect in GetComponents<BaseMeshEffect>())
                effect.ModifyMesh(vh);
            vh.GetUIVertexStream(vertices);
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }

        protected virtual void OnEnable()
        {
            SetVerticesDirty();
        }
    }

    public abstract class BaseMeshEffect : MonoBehaviour
    {
        private Graphic m_Graphic;

        protected Graphic graphic
        {
            get
            {
                if (m_Graphic == null)
                    m_Graphic = GetComponent<Graphic>();
                return m_Graphic;
            }
        }

        protected bool IsActive()
        {
            return isActiveAndEnabled;
        }

        protected virtual void OnEnable()
        {
            if (graphic != null)
                graphic.SetVerticesDirty();
        }

        protected virtual void OnDisable()
        {
            if (graphic != null)
                graphic.SetVerticesDirty();
        }

        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class Text : Graphic
    {
        private string m_Text = "";
        private int m_FontSize = 14;

        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                if (m_Text == (value ?? ""))
                    return;
                m_Text = value ?? "";
                SetVerticesDirty();
            }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set
            {
                m_FontSize = value;
                SetVerticesDirty();
            }
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            float advance = m_FontSize * 0.5f;
            int column = 0;
            int line = 0;
            foreach (char c in m_Text)
            {
                float x = column * advance;
                float y = -line * m_FontSize;
                float w = c == '\n' ? 0f : advance;
                int start = vh.currentVertCount;
                vh.AddVert(new UIVertex { position = new Vector3(x, y, 0f) });
                vh.AddVert(new UIVertex { position = new Vector3(x + w, y, 0f) });
                vh.AddVert(new UIVertex { position = new Vector3(x + w, y - m_FontSize, 0f) });
                vh.AddVert(new UIVertex { position = new Vector3(x, y - m_FontSize, 0f) });
                vh.AddTriangle(start, start + 1, start + 2);
                vh.AddTriangle(start + 2, start + 3, start);
                if (c == '\n')
                {
                    line++;
                    column = 0;
                }
                else
                    column++;
            }
        }
    }

    public class Image : Graphic
    {
        private float m_FillAmount = 1f;

        public Sprite sprite { get; set; }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }
    }

    public class Selectable : MonoBehaviour
    {
        private Image m_Image;

        public bool interactable { get; set; } = true;

        public Image image
        {
            get
            {
                if (m_Image == null)
                    m_Image = GetComponent<Image>();
                return m_Image;
            }
            set { m_Image = value; }
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        private float m_Value;

        public float minValue { get; set; } = 0f;
        public float maxValue { get; set; } = 1f;

        public float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp(value, minValue, maxValue); }
        }
    }

    public class Scrollbar : Selectable
    {
        private float m_Value;

        public float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp01(value); }
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content { get; set; }
    }

    public class HorizontalLayoutGroup : MonoBehaviour
    {
    }
}
