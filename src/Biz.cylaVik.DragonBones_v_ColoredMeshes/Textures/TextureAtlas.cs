/*
 * Loads an atlas description and its texture from Resources and builds a new material from the
 * texture-and-vertex-colour shader for each atlas; the texture is not assigned to that material
 * here.
 */
using Biz.cylaVik.DragonBones_v_ColoredMeshes.Materials;
using UnityEngine;

namespace Biz.cylaVik.DragonBones_v_ColoredMeshes.Textures
{
    public class TextureAtlas
    {
        public TextureAtlasData AtlasData { get; private set; }

        public Texture2D Texture { get; private set; }

        public Material Material { get; private set; }

        public TextureAtlas(string pathToAtlas, string pathToTexture)
        {
            AtlasData = new TextureAtlasData(Resources.Load<TextAsset>(pathToAtlas).text);
            Texture = Resources.Load<Texture2D>(pathToTexture);
            Material = new Material(Shader.Find(CustomMaterials.TextureAndVerticesColorShaderName));
        }
    }
}
