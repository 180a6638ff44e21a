/*
 * Draws an outline around a TextMesh by spawning child TextMesh copies at small offsets in Start.
 * Every LateUpdate it keeps those copies in step with the main text. Each copy gets its own
 * material cloned from the main renderer. Its color is outlineColor with alpha scaled by the
 * text's alpha.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Evdanix
{
    [RequireComponent(typeof(TextMesh))]
    public class OutlineTextMesh : MonoBehaviour
    {
        /// <summary>
        /// Read only in Start; changing it later neither adds nor removes copies.
        /// </summary>
        public int weight = 1;
        public Color outlineColor = Color.black;
        [HideInInspector]
        public List<TextMesh> outlineTextMeshList = new List<TextMesh>();

        public TextMesh textMesh { get; private set; }
        public MeshRenderer meshRenderer { get; private set; }

        void Awake()
        {
            textMesh = GetComponent<TextMesh>();
            meshRenderer = GetComponent<MeshRenderer>();
        }

        void Start()
        {
            for (int x = -weight; x <= weight; ++x)
            {
                // The offsets form a diamond, and the skip below keeps only the off-axis cells.
                // Weight 1 gives 4 copies at (±1, ±1), and weight 2 gives 12.
                int _distance = 1 + (weight - Mathf.Abs(x));
                for (int y = -_distance; y <= _distance; ++y)
                {
                    if (y == 0 || x == 0) continue;

                    var obj = new GameObject("outline", new System.Type[] { typeof(TextMesh) });
                    obj.layer = gameObject.layer;
                    obj.transform.parent = transform;
                    // The axes are swapped: y is the horizontal offset and x the vertical one.
                    // Each copy sits one unit along local z.
                    obj.transform.localPosition = new Vector3(y, x, 1);
                    obj.transform.localScale = new Vector3(1, 1, 1);

                    MeshRenderer _mesh = obj.GetComponent<MeshRenderer>();
                    _mesh.material = new Material(meshRenderer.material);
                    _mesh.receiveShadows = false;
                    outlineTextMeshList.Add( obj.GetComponent<TextMesh>());
                }
            }
        }

        void LateUpdate()
        {
            Color _color = outlineColor;
            // Example: an opaque black outline over text at alpha 0.5 is drawn at alpha 0.5.
            _color.a *= textMesh.color.a;

            for (int i = 0; i < outlineTextMeshList.Count; ++i )
            {
                TextMesh obj = outlineTextMeshList[i];
                obj.color = _color;
                obj.text = textMesh.text;
                obj.alignment = textMesh.alignment;
                obj.anchor = textMesh.anchor;
                obj.characterSize = textMesh.characterSize;
                obj.font = textMesh.font;
                obj.fontSize = textMesh.fontSize;
                obj.fontStyle = textMesh.fontStyle;
                obj.richText = textMesh.richText;
                obj.tabSize = textMesh.tabSize;
                obj.lineSpacing = textMesh.lineSpacing;
                obj.offsetZ = textMesh.offsetZ;
                MeshRenderer _mesh = obj.GetComponent<MeshRenderer>();
                _mesh.sortingLayerName = meshRenderer.sortingLayerName;
                _mesh.sortingOrder = meshRenderer.sortingOrder;
            }
        }
    }
}
