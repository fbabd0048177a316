// Stand-in for SVG Importer's SVGRenderer: the component that shows an SVGAsset through the mesh
// renderer on its object. It holds the graphic, tint and sorting, passes the sorting and the
// graphic's bounds to that renderer and tells listeners when the graphic changes.
using System;
using UnityEngine;

namespace SVGImporter
{
    [RequireComponent(typeof(MeshRenderer))]
    public class SVGRenderer : MonoBehaviour
    {
        [SerializeField]
        private SVGAsset _vectorGraphics;
        [SerializeField]
        private Color _color = Color.white;
        [SerializeField]
        private int _sortingOrder;
        [SerializeField]
        private int _sortingLayerID;

        public event Action<SVGAsset> onVectorGraphicsChanged;

        public SVGAsset vectorGraphics
        {
            get { return _vectorGraphics; }
            set
            {
                if (_vectorGraphics == value)
                {
                    return;
                }
                _vectorGraphics = value;
                UpdateRenderer();
                if (onVectorGraphicsChanged != null)
                {
                    onVectorGraphicsChanged(value);
                }
            }
        }

        public Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        public int sortingOrder
        {
            get { return _sortingOrder; }
            set { _sortingOrder = value; UpdateRenderer(); }
        }

        public int sortingLayerID
        {
            get { return _sortingLayerID; }
            set { _sortingLayerID = value; UpdateRenderer(); }
        }

        public string sortingLayerName
        {
            get { return SortingLayer.IDToName(_sortingLayerID); }
            set { sortingLayerID = SortingLayer.NameToID(value); }
        }

        private void Awake()
        {
            UpdateRenderer();
        }

        /// <summary>
        /// Only the sorting and the bounds reach the MeshRenderer, and the tint is only stored; no
        /// mesh is built, unlike SVG Importer, which builds the graphic's mesh.
        /// </summary>
        private void UpdateRenderer()
        {
            MeshRenderer meshRenderer = gameObject == null ? null : GetComponent<MeshRenderer>();
            if (meshRenderer != null)
            {
                meshRenderer.sortingOrder = _sortingOrder;
                meshRenderer.sortingLayerID = _sortingLayerID;
                meshRenderer.localBounds = _vectorGraphics != null ? _vectorGraphics.bounds : new Bounds(Vector3.zero, Vector3.zero);
            }
        }
    }
}
