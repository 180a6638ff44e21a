/*
 * Draws a drop shadow under a TextMesh by spawning child TextMesh copies over a grid of offsets in
 * Start. Every Update it copies the main text's settings to them. weight sets the shadow's
 * direction and reach per axis, and _density sets the spacing between copies. outlineColor gives
 * the shadow color, with alpha scaled by the text's alpha.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Evdanix
{
    [RequireComponent(typeof(TextMesh))]
    public class ShadowTextMesh : MonoBehaviour
    {
        /// <summary>
        /// Only the whole part of each component counts, because Start casts the absolute values to
        /// int.
        /// </summary>
        public Vector2 weight = Vector2.zero;
        [UnityEngine.Range(0,1)]
        public float _density = 0.5f;
        public Color outlineColor = Color.black;
        [HideInInspector]
        public List<TextMesh> shadowTextMeshList = new List<TextMesh>();

        public TextMesh textMesh { get; private set; }
        public MeshRenderer meshRenderer { get; private set; }

        void Awake()
        {
            textMesh = GetComponent<TextMesh>();
            meshRenderer = GetComponent<MeshRenderer>();
        }

        void Start()
        {
            float range_x = (int)Mathf.Abs(weight.x);
            float range_y = (int)Mathf.Abs(weight.y);
            // When the range is nonzero this reduces to 1 / _density: _density 0.5 steps by 2, and
            // _density 1 steps by 1.
            float density_x = (range_x * (1.0f / _density)) / (range_x);
            float density_y = (range_y * (1.0f / _density)) / (range_y);

            // The outer variable x is the vertical offset, driven by weight.y. The inner variable
            // y is the horizontal one, driven by weight.x, which matches the (y, x) position
            // below.
            for (float x = -range_y; x <= range_y; x += density_y)
            {
                for (float y = -range_x; y <= range_x; y += density_x)
                {
                    // Drops offsets whose sign is against weight; zero offsets always pass. For
                    // weight (2, -1) and _density 1, x keeps -1..0 and y keeps 0..2, giving 6
                    // copies.
                    if (y * weight.x < 0 || x * weight.y < 0) continue;

                    var obj = new GameObject("shadow", new System.Type[] { typeof(TextMesh) });
                    obj.layer = gameObject.layer;
                    obj.transform.parent = transform;
                    obj.transform.localPosition = new Vector3(y, x, 0);
                    obj.transform.localScale = new Vector3(1, 1, 1);

                    MeshRenderer _mesh = obj.GetComponent<MeshRenderer>();
                    // Each copy gets its own material cloned from the main renderer.
                    _mesh.material = new Material(meshRenderer.material);
                    _mesh.receiveShadows = false;
                    shadowTextMeshList.Add( obj.GetComponent<TextMesh>());
                }
            }
        }
        void Update()
        {
            Color _color = outlineColor;
            _color.a *= textMesh.color.a;

            for (int i = 0; i < shadowTextMeshList.Count; ++i)
            {
                TextMesh obj = shadowTextMeshList[i];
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
                // Sorting layer and order are copied too, so the copies stay in the same draw
                // group as the main text.
                _mesh.sortingLayerName = meshRenderer.sortingLayerName;
                _mesh.sortingOrder = meshRenderer.sortingOrder;
            }
        }
    }
}
