/*
 * A slot display that draws one texture-atlas region on a generated quad. It looks up the region
 * by full name and maps the quad's UVs onto that pixel rectangle. The quad is scaled to the
 * region's size at 100 pixels per unit and shifted so the pivot sits at the parent's origin.
 * Colors work as on the mesh display: a base array that starts white, tinted by multiplication or
 * replaced outright.
 */
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Materials;
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Textures;
using UnityEngine;

namespace Biz.cylaVik.DragonBones_v_ColoredMeshes.Display
{
    public class QuadSlotDisplay : ISlotDisplay
    {
        private Transform _transform = null;

        private Color[] _baseVerticesColors;
        private Mesh _mesh;
        private MeshRenderer _meshRenderer;

        Transform ISlotDisplay.UnityTransform
        {
            get { return _transform; }
        }

        bool ISlotDisplay.IsChildArmature
        {
            get { return false; }
        }

        Armature ISlotDisplay.ChildArmature
        {
            get { return null; }
        }

        public QuadSlotDisplay(
            TextureAtlas textureAtlas,
            string fullName,
            float pivotX,
            float pivotY
            )
        {
            var textureData = textureAtlas.AtlasData.GetTextureData(fullName);

            var GO = new GameObject();
            GO.name = fullName;
            _transform = GO.transform;

            _mesh = new Mesh();
            // A unit square centered on the origin; the UVs below follow the same vertex order.
            var quadVertices = new Vector3[]
            {
                new Vector2(-0.5f, -0.5f),     // Left  Bottom
                new Vector2( 0.5f,  0.5f),     // Right Up
                new Vector2( 0.5f, -0.5f),     // Right Bottom
                new Vector2(-0.5f,  0.5f),     // Left  Up
            };
            // Two triangles, 0-1-2 and 1-0-3, sharing the diagonal between vertices 0 and 1.
            var quadTriangles = new int[]
            {
                0, 1, 2,
                1, 0, 3
            };

            // The region's pixel rectangle is measured with y growing downward; subtracting from 1
            // converts it to Unity's UV space, where v grows upward.
            var uv = new Vector2[]
            {
                new Vector2(textureData.X / textureAtlas.Texture.width, 1f - (textureData.Y + textureData.Height) / textureAtlas.Texture.height),
                new Vector2((textureData.X + textureData.Width) / textureAtlas.Texture.width, 1f - (textureData.Y / textureAtlas.Texture.height)),
                new Vector2((textureData.X + textureData.Width) / textureAtlas.Texture.width, 1f - (textureData.Y + textureData.Height) / textureAtlas.Texture.height),
                new Vector2(textureData.X / textureAtlas.Texture.width, 1f - (textureData.Y / textureAtlas.Texture.height)),
            };

            _mesh.vertices = quadVertices;
            _mesh.triangles = quadTriangles;
            _mesh.uv = uv;

            var meshFilter = GO.AddComponent<MeshFilter>();
            meshFilter.mesh = _mesh;

            _meshRenderer = GO.AddComponent<MeshRenderer>();
            _meshRenderer.sharedMaterial = textureAtlas.Material;

            // White base colors make the first tint equal to the tint color itself.
            _baseVerticesColors = new Color[_mesh.vertices.Length];
            for (int i = 0; i < _baseVerticesColors.Length; i++)
            {
                _baseVerticesColors[i] = Color.white;
            }

            // A 200 by 100 pixel region gives a scale of (2, 1).
            _transform.localScale = new Vector3(textureData.Width * 0.01f, textureData.Height * 0.01f, 1f);
            // Half the scale moves the quad's left-top corner to the origin, then the pivot is
            // subtracted. For scale (2, 1) and pivot (50, 20) this gives (0.5, -0.3), putting the
            // left edge at -0.5, which is -pivotX·0.01.
            _transform.localPosition = new Vector3(_transform.localScale.x / 2f - pivotX * 0.01f, -_transform.localScale.y / 2f + pivotY * 0.01f);
        }

        void ISlotDisplay.ChangeColor(Color color)
        {
            var newColors = new Color[_baseVerticesColors.Length];
            for (int i = 0; i < newColors.Length; i++)
            {
                // Each vertex's base color is multiplied by the tint, leaving the base array
                // unchanged.
                newColors[i] = _baseVerticesColors[i] * color;
            }
            _mesh.colors = newColors;
        }

        void ISlotDisplay.ChangeBaseColor(Color color)
        {
            for (int i = 0; i < _baseVerticesColors.Length; i++)
            {
                // Replaces all base colors, so later tints multiply against this color.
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
