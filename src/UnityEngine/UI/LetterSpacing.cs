/*
 * Widens the gaps between the letters of a Unity UI Text by moving each character's quad sideways
 * after the mesh is built. Alignment decides where the extra width goes: left-aligned text grows
 * to the right, centred text grows both ways, and right-aligned text grows to the left. ModifyMesh
 * hands the triangle stream to ModifyVertices, which shifts it in place, and then rebuilds the
 * mesh from the shifted vertices.
 */
namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Effects/Letter Spacing", 14)]
    public class LetterSpacing : BaseMeshEffect
    {
        [SerializeField]
        private float m_spacing = 0f;
        protected LetterSpacing() { }
        public float spacing
        {
            get
            {
                return m_spacing;
            }
            set
            {
                // An unchanged value returns early, so the mesh is not rebuilt; any other value
                // marks the vertices dirty, and ModifyMesh runs again.
                if (m_spacing == value)
                    return;

                m_spacing = value;

                if (graphic != null)
                    graphic.SetVerticesDirty();
            }
        }

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive())
                return;

            var verts = new System.Collections.Generic.List<UIVertex>();

            // The triangle stream holds six vertices per character quad (two triangles), which is
            // the layout ModifyVertices indexes by.
            vh.GetUIVertexStream(verts);

            ModifyVertices(verts);

            // The helper is cleared before the shifted stream is added back; without this the text
            // would be drawn twice.
            vh.Clear();
            vh.AddUIVertexTriangleStream(verts);
        }

        public void ModifyVertices(System.Collections.Generic.List<UIVertex> verts)
        {
            if (!IsActive())
                return;

            var text = GetComponent<Text>();
            if (text == null)
            {
                Debug.LogWarning("LetterSpacing: Missing Text component");
                return;
            }
            string[] lines = text.text.Split('\n');

            // iterate through lines
            //     udpate char.x += m_spacing * char.size / 100

            Vector3 pos;
            float cur_space = 0f;

            // The gap added per character grows with font size, for example spacing 10 at font
            // size 20 gives 2 units per step.
            float half_space = m_spacing * text.fontSize / 100f;

            float sizex = 0f;

            int charIndex = 0;

            // sizex is the share of a line's added width that is pushed back to the left, so that
            // the line keeps its anchor.
            switch (text.alignment)
            {
                case TextAnchor.UpperLeft:
                case TextAnchor.MiddleLeft:
                case TextAnchor.LowerLeft:
                    sizex = 0.0f;
                    break;
                case TextAnchor.UpperCenter:
                case TextAnchor.MiddleCenter:
                case TextAnchor.LowerCenter:
                    sizex = 0.5f;
                    break;
                case TextAnchor.UpperRight:
                case TextAnchor.MiddleRight:
                case TextAnchor.LowerRight:
                    sizex = 1.0f;
                    break;

            }

            for (int i = 0; i < lines.Length; ++i)
            {
                string line = lines[i];

                // Example with 2 units per step and a 3-character line: centred gives cur_space 2
                // and offsets -2, 0, 2; right-aligned gives cur_space 4 and offsets -4, -2, 0.
                cur_space = (line.Length - 1) * half_space * sizex;

                for (int j = 0; j < line.Length; ++j)
                {
                    int symbol_1 = charIndex * 6;
                    int symbol_2 = charIndex * 6 + 1;
                    int symbol_3 = charIndex * 6 + 2;
                    int symbol_4 = charIndex * 6 + 3;
                    int symbol_5 = charIndex * 6 + 4;
                    int symbol_6 = charIndex * 6 + 5;

                    // If the mesh has fewer quads than the characters counted, the characters that
                    // are left are not moved.
                    if (symbol_6 > verts.Count - 1)
                    {
                        return;
                    }

                    UIVertex v1 = verts[symbol_1];
                    UIVertex v2 = verts[symbol_2];
                    UIVertex v3 = verts[symbol_3];
                    UIVertex v4 = verts[symbol_4];
                    UIVertex v5 = verts[symbol_5];
                    UIVertex v6 = verts[symbol_6];

                    pos = Vector3.right * (half_space * j - cur_space);

                    v1.position += pos;
                    v2.position += pos;
                    v3.position += pos;
                    v4.position += pos;
                    v5.position += pos;
                    v6.position += pos;

                    verts[symbol_1] = v1;
                    verts[symbol_2] = v2;
                    verts[symbol_3] = v3;
                    verts[symbol_4] = v4;
                    verts[symbol_5] = v5;
                    verts[symbol_6] = v6;

                    charIndex += 1;

                }

                // Steps over the quad that the code takes the stripped newline character to
                // occupy, so that the next line's indices line up.
                charIndex += 1;
            }
        }
    }
}
