/*
 * A UI Graphic that draws a Mesh asset instead of a quad, scaled uniformly to fit the
 * pixel-adjusted rect and tinted by the Graphic color. ExecuteInEditMode makes it rebuild in the
 * editor as well.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Velterel.View.Components
{
  [ExecuteInEditMode]
  public class UIMesh : Graphic
  {
    [SerializeField] private Mesh _mesh;

    protected override void OnPopulateMesh(VertexHelper vh)
    {
      if (_mesh != null)
      {
        vh.Clear();
        float neededScale = GetNeededMeshScale();
        AddVertices(vh, _mesh.vertices, _mesh.colors32, neededScale);
        AddTriangles(vh, _mesh.triangles);
      }
    }

    private float GetNeededMeshScale()
    {
      Rect pixelAdjustedRect = GetPixelAdjustedRect();
      Vector2 rectSize = new Vector2(pixelAdjustedRect.width, pixelAdjustedRect.height);
      Vector2 meshSize = _mesh.bounds.size;
      float scaleFromWidth = rectSize.x/meshSize.x;
      float scaleFromHeight = rectSize.y/meshSize.y;
      // Picks the smaller ratio so the whole mesh fits. A 200x100 rect with a 4x1 mesh gives 50
      // and 100, so 50 is chosen and the mesh is drawn at 200x50.
      return scaleFromWidth > scaleFromHeight ? scaleFromHeight : scaleFromWidth;
    }

    private void AddVertices(VertexHelper vh, Vector3[] vertices, Color32[] colors32, float neededScale)
    {
      for (int i = 0; i < vertices.Length; i++)
      {
        // A mesh vertex color, when present for that index, is multiplied by the tint. UVs are
        // zero, and vertices are scaled about the mesh origin without any offset.
        vh.AddVert(neededScale*vertices[i], i < colors32.Length ? color*colors32[i] : color, Vector2.zero);
      }
    }

    private void AddTriangles(VertexHelper vh, int[] triangles)
    {
      // Indices are read in groups of three, and any remainder past a multiple of three is
      // dropped.
      for (int i = 0; i < triangles.Length/3; i++)
      {
        vh.AddTriangle(triangles[i*3], triangles[i*3 + 1], triangles[i*3 + 2]);
      }
    }
  }
}
