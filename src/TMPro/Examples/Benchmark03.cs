/*
 * Spawns NumberOfNPC yellow "@" labels at the world origin in Start, using TextMeshPro when
 * SpawnType is 0 and the built-in TextMesh for any other value.
 */
using UnityEngine;

namespace TMPro.Examples
{
    public class Benchmark03 : MonoBehaviour
    {

        /// <summary>
        /// 0 selects TextMeshPro; any other value selects TextMesh, which needs TheFont.
        /// </summary>
        public int SpawnType = 0;
        public int NumberOfNPC = 12;

        public Font TheFont;

        void Awake()
        {
        }

        // Use this for initialization
        void Start()
        {

            // Every object is placed at the same point, so the scene draws NumberOfNPC overlapping
            // glyphs.
            for (int i = 0; i < NumberOfNPC; i++)
            {
                if (SpawnType == 0)
                {
                    // TextMeshPro
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);
                    TextMeshPro tm = go.AddComponent<TextMeshPro>();
                    tm.alignment = TextAlignmentOptions.Center;
                    tm.fontSize = 96;
                    tm.text = "@";
                    tm.color = new Color32(255, 255, 0, 255);
                }
                else
                {
                    // TextMesh
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);
                    TextMesh tm = go.AddComponent<TextMesh>();
                    // TextMesh draws with its font's material, so the material is set on the
                    // renderer as well as the font itself; TheFont must be assigned for this
                    // branch.
                    tm.GetComponent<Renderer>().sharedMaterial = TheFont.material;
                    tm.font = TheFont;
                    tm.anchor = TextAnchor.MiddleCenter;
                    tm.fontSize = 96;
                    tm.color = new Color32(255, 255, 0, 255);
                    tm.text = "@";
                }
            }
        }
    }
}
