/*
 * Supplies the shader names for vertex-coloured rendering and one lazily created, shared material
 * built from the vertex-colour-only shader.
 */
using UnityEngine;

namespace Biz.cylaVik.DragonBones_v_ColoredMeshes.Materials
{
    public static class CustomMaterials
    {
        private const string OnlyVerticesColorShaderName = "cylaVik/Only Vertices Color";
        public const string TextureAndVerticesColorShaderName = "cylaVik/Texture And Vertices Color";

        private static Material _onlyVerticesColorMaterial;

        public static Material OnlyVerticesColorMaterial
        {
            get
            {
                // Unity's overloaded null test also treats a destroyed material as null, so a
                // destroyed instance is rebuilt on the next read.
                if (_onlyVerticesColorMaterial == null)
                {
                    _onlyVerticesColorMaterial = new Material(Shader.Find(OnlyVerticesColorShaderName));
                }

                return _onlyVerticesColorMaterial;
            }
        }
    }
}
