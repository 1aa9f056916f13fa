/*
 * A slot display that loads a mesh from Resources at path plus name and draws it with a
 * vertex-color material. The mesh's vertex colors, or white if it has none, are kept as base
 * colors. ChangeColor tints from that base, and ChangeBaseColor replaces it.
 */
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Materials;
using UnityEngine;

namespace Biz.cylaVik.DragonBones_v_ColoredMeshes.Display
{
    public class MeshSlotDisplay : ISlotDisplay
    {
        private Transform _transform = null;

        private Color[] _baseVerticesColors;
        private Mesh _mesh;
        private MeshRenderer _meshRenderer;

        Transform ISlotDisplay.UnityTransform
        {
            get{ return _transform; }
        }

        bool ISlotDisplay.IsChildArmature
        {
            get { return false; }
        }

        Armature ISlotDisplay.ChildArmature
        {
            get { return null; }
        }

        public MeshSlotDisplay(string pathToMeshes, string meshName, float pivotX, float pivotY)
        {
            var GO = new GameObject();
            GO.name = meshName;
            _transform = GO.transform;

            var meshFilter = GO.AddComponent<MeshFilter>();
            _meshRenderer = GO.AddComponent<MeshRenderer>();

            _meshRenderer.sharedMaterial = CustomMaterials.OnlyVerticesColorMaterial;

            _mesh = UnityEngine.Resources.Load<Mesh>(pathToMeshes + meshName);
            meshFilter.mesh = _mesh;

            // Reading MeshFilter.mesh gives this object its own mesh instance, so color writes do
            // not alter the loaded asset.
            _mesh = meshFilter.mesh;

            // Without vertex colors, every vertex starts white, so a later tint shows as the tint
            // color itself.
            if(_mesh.colors.Length > 0)
            {
                _baseVerticesColors = _mesh.colors;
            }
            else
            {
                _baseVerticesColors = new Color[_mesh.vertices.Length];
                for (int i = 0; i < _baseVerticesColors.Length; i++)
                {
                    _baseVerticesColors[i] = Color.white;
                }
            }

            // Moves the mesh so the pivot, given in data units, lands on the parent's origin.
            _transform.localPosition = new Vector3(-pivotX * 0.01f, pivotY * 0.01f);
        }

        void ISlotDisplay.ChangeColor(Color color)
        {
            var newColors = new Color[_baseVerticesColors.Length];
            for (int i = 0; i < newColors.Length; i++)
            {
                // Multiplies component by component: a base of (1, 0.5, 1, 1) tinted by (0.5, 1,
                // 1, 1) gives (0.5, 0.5, 1, 1).
                newColors[i] = _baseVerticesColors[i] * color;
            }
            _mesh.colors = newColors;
        }

        /// <summary>
        /// Overwrites every vertex with one color, discarding per-vertex colors. The mesh then
        /// shows this base untinted until the next ChangeColor.
        /// </summary>
        void ISlotDisplay.ChangeBaseColor(Color color)
        {
            for (int i = 0; i < _baseVerticesColors.Length; i++)
            {
                _baseVerticesColors[i] = color;
            }
            _mesh.colors = _baseVerticesColors;
        }

        Bounds ISlotDisplay.GetWorldBounds()
        {
            return _meshRenderer.bounds;
        }

        void ISlotDisplay.AddMeshColliders()
        {
            _transform.gameObject.AddComponent<MeshCollider>();
        }

        void ISlotDisplay.AddBox2DColliders()
        {
            _transform.gameObject.AddComponent<BoxCollider2D>();
        }
    }
}
