/*
 * Parses atlas JSON, reading its SubTexture array into rectangles keyed by sub-texture name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Com.Viperstudio.Utils;

namespace Biz.cylaVik.DragonBones_v_ColoredMeshes.Textures
{
    public class TextureAtlasData
    {
        private Dictionary<string, TextureData> _textureDataByName = new Dictionary<string, TextureData>();

        public TextureAtlasData(string atlasJson)
        {
            var atlas = (Dictionary<string, object>)Json.Deserialize(new StringReader(atlasJson));

            // Each entry needs name, x, y, width and height; Convert.ToSingle accepts whichever
            // numeric type the parser produced, and a repeated name keeps the last entry.
            foreach (Dictionary<string, object> subTexture in (List<object>)atlas["SubTexture"])
            {
                _textureDataByName[(string)subTexture["name"]] = new TextureData(
                    Convert.ToSingle(subTexture["x"]),
                    Convert.ToSingle(subTexture["y"]),
                    Convert.ToSingle(subTexture["width"]),
                    Convert.ToSingle(subTexture["height"]));
            }
        }

        /// <summary>
        /// An unknown name throws KeyNotFoundException instead of returning null.
        /// </summary>
        public TextureData GetTextureData(string name)
        {
            return _textureDataByName[name];
        }
    }
}
