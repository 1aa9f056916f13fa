/*
 * Lazily creates and caches one shared Material for each of two stencil shaders, found by name
 * through ShaderNames. Every caller gets the same instance, so a change made to it shows
 * everywhere it is used.
 */
using UnityEngine;

namespace Velterel.Constants
{
    public static class Materials
    {
        private static Material onlyVerticesColorStencil;
        private static Material stencilMask;
        public static Material OnlyVerticesColorStencil
        {
            get
            {
                // Unity's overloaded == treats a destroyed Material as null, so a destroyed cached
                // material is rebuilt on the next access.
                if (onlyVerticesColorStencil == null)
                {
                    Shader shader = Shader.Find(ShaderNames.OnlyVerticesColorStencil);
                    onlyVerticesColorStencil = new Material(shader);
                }

                return onlyVerticesColorStencil;
            }
        }

        public static Material StencilMask
        {
            get
            {
                if (stencilMask == null)
                {
                    Shader shader = Shader.Find(ShaderNames.StencilMask);
                    stencilMask = new Material(shader);
                }

                return stencilMask;
            }
        }
    }
}
