/*
 * Tints the meshes that MeshUtil.GetAllMeshesFrom finds on this GameObject. Each tint multiplies
 * the colours saved by InitBaseColors, so repeated calls do not build on each other.
 */
using System.Collections.Generic;
using UnityEngine;
using Velterel.View.Utils;

namespace Velterel.View.Components
{
  public class MeshColorsChanger : MonoBehaviour
  {
    private List<Mesh> _meshes;
    private List<Color[]> _baseColors;

    public void InitBaseColors()
    {
      _meshes = MeshUtil.GetAllMeshesFrom(gameObject);
      _baseColors = MeshUtil.GetMeshesColors(_meshes);
    }

    public void SetMultiplyColor(Color color)
    {
      // InitBaseColors must run first, or _meshes is null. Example: a base of (1, 0.5, 0, 1) times
      // (0.5, 0.5, 0.5, 1) gives (0.5, 0.25, 0, 1).
      for (int i = 0; i < _meshes.Count; i++)
      {
        Color[] colors = _baseColors[i];
        var multiplied = new Color[colors.Length];
        for (int j = 0; j < colors.Length; j++)
        {
          multiplied[j] = colors[j] * color;
        }
        _meshes[i].colors = multiplied;
      }
    }
  }
}
