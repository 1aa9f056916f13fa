/*
 * Builds flat meshes in code by appending vertices, triangle indices and per-vertex colors into a
 * MetaMesh, then copying those lists into a Unity Mesh through ApplyFor. The shape helpers are
 * layered. Rects, lines and arcs emit quads through AddTetragon and AddTetragonTo. Circles and
 * corners emit a triangle fan, and ChangeCircleVertices then moves that fan into place. Triangle
 * indices are taken from Vertices.Count at the moment of each call, so colors must be appended in
 * step with vertices. The colored overloads do this, and ApplyFor pads any shortfall with white.
 * The remaining helpers read, recolor or attach existing meshes on GameObjects.
 */
using System.Collections.Generic;
using UnityEngine;
using Velterel.Constants;
namespace Velterel.View.Utils
{
	public static class MeshUtil
	{
		/// <summary>
		/// Growable vertex, index and color lists that the Add* helpers write into before ApplyFor
		/// turns them into a Mesh.
		/// </summary>
		public class MetaMesh
		{
			public List<Vector3> Vertices { get; private set; }
			public List<int> Triangles { get; private set; }
			public List<Color> Colors { get; private set; }
			public MetaMesh()
			{
				Vertices = new System.Collections.Generic.List<Vector3>();
				Triangles = new System.Collections.Generic.List<int>();
				Colors = new System.Collections.Generic.List<Color>();
			}
			/// <summary>
			/// Copies the other mesh's vertices and colors as-is and shifts each of its triangle
			/// indices by this mesh's vertex count before the copy, so with 4 existing vertices an
			/// incoming index 0 becomes 4.
			/// </summary>
			public void Add(MetaMesh metaMesh)
			{
				int offset = Vertices.Count;
				Vertices.AddRange(metaMesh.Vertices);
				Colors.AddRange(metaMesh.Colors);
				for (int i = 0; i < metaMesh.Triangles.Count; i++)
				{
					Triangles.Add(metaMesh.Triangles[i] + offset);
				}
			}
		}

		#region rope
		/// <summary>
		/// Rebuilds the mesh as a thick rope from the origin to delta: a rounded elliptical arc
		/// when the end is above the start, otherwise a straight rounded line.
		/// </summary>
		public static void UpdateRopeView(
			Mesh mesh, Vector3 delta,
			float thickRope, Color colorRope)
		{
			mesh.Clear();
			MetaMesh m = new MetaMesh();
			if (delta.y > 0)
			{
				// The radii and center make the arc's middle line pass through both ends; for
				// delta (3,2): a=2, b≈2.309, center (1,2), at 240° the point is (1-1, 2-2)=(0,0)
				// and at 360° it is (1+2, 2)=(3,2).
				float a = Mathf.Abs(delta.x / 1.5f);

				float b = Mathf.Abs(delta.y * 2 / Mathf.Sqrt(3f));

				Vector3 arcCenter = new Vector3(delta.x / 3, delta.y);

				// For negative x the 180°–300° sweep reaches the same two ends in reverse, because
				// a is taken as an absolute value.
				float startAngle = delta.x > 0 ? 240 : 180;
				AddArc(m, arcCenter, startAngle, startAngle + 120f, a, b, thickRope, colorRope,
					30, true, true);
			}
			else
			{
				// Ten triangles per rounded end cap.
				AddLine(m, Vector3.zero, delta, thickRope, colorRope, true, 10);
			}
			ApplyFor(mesh, m);
		}
		#endregion

		/// <summary>
		/// GetComponentsInChildren also returns the object's own filter, and reading .mesh gives
		/// each filter its own mesh instance in Unity rather than the shared asset.
		/// </summary>
		public static List<Mesh> GetAllMeshesFrom(GameObject gameObject)
		{
			var meshes = new List <Mesh> ();
			var meshFilters = gameObject.GetComponentsInChildren<MeshFilter> (true);
			for (int i = 0; i < meshFilters.Length; i++) 
			{
				meshes.Add (meshFilters [i].mesh);
			}
			var meshFilter = gameObject.GetComponent<MeshFilter> ();
			// Guards against adding the object's own mesh a second time, since the loop above
			// usually already collected it.
			if (meshFilter != null && !meshes.Contains (meshFilter.mesh))
			{
				meshes.Add (meshFilter.mesh);
			}
			return meshes;
		}

		/// <summary>
		/// One color array per mesh, in input order, so entries match the meshes by index.
		/// </summary>
		public static List<Color []> GetMeshesColors(List<Mesh> meshes)
		{
			var colors = new List<Color[]> ();
			meshes.ForEach(m => colors.Add(m.colors));
			return colors;
		}

		public static Mesh CreateMeshFrom(MetaMesh metaMesh, Color color)
		{
			var mesh = CreateMeshFrom (metaMesh);
			ChangeVerticesColor (mesh, color);
			return mesh;
		}

		public static Mesh CreateMeshFrom(MetaMesh metaMesh)
		{
			var mesh = new Mesh ();
			ApplyFor (mesh, metaMesh);
			return mesh;
		}

		/// <summary>
		/// Unity needs one color per vertex, so missing colors are filled with white; this pads the
		/// MetaMesh's own Colors list as well.
		/// </summary>
		public static void ApplyFor(Mesh mesh, MetaMesh metaMesh)
		{
			if (metaMesh.Colors.Count < metaMesh.Vertices.Count)
			{
				AddColors (metaMesh.Colors, Color.white,
					metaMesh.Vertices.Count - metaMesh.Colors.Count);
			}
			// Vertices are assigned before triangles because Unity checks triangle indices against
			// the vertex array already on the mesh.
			mesh.vertices = metaMesh.Vertices.ToArray ();
			mesh.triangles = metaMesh.Triangles.ToArray ();
			mesh.colors = metaMesh.Colors.ToArray ();
		}

		/// <summary>
		/// Reuses or adds the MeshFilter and MeshRenderer. With sharedMesh the mesh is assigned
		/// without Unity making a per-object copy, and the material is always set as shared.
		/// </summary>
		public static void ApplyMeshFor(Mesh mesh, GameObject gameObject, Material material, bool sharedMesh = false)
		{
			var meshFilter = gameObject.GetComponent<MeshFilter>();
			meshFilter = meshFilter == null ? gameObject.AddComponent<MeshFilter>() : meshFilter;
			if (sharedMesh)
			{
				meshFilter.sharedMesh = mesh;
			}
			else
			{
				meshFilter.mesh = mesh;
			}

			var meshRenderer = gameObject.GetComponent<MeshRenderer>();
			meshRenderer = meshRenderer == null ? gameObject.AddComponent<MeshRenderer>() : meshRenderer;

			meshRenderer.sharedMaterial = material;
		}

		/// <summary>
		/// Resources.Load returns null when nothing exists at the computed path.
		/// </summary>
		public static Mesh LoadNumberMesh(string number, NumberMeshValues.Type type)
		{
			return Resources.Load<Mesh>(NumberMeshValues.GetMeshPathFor(number, type));
		}

		/// <summary>
		/// Pivot is a fraction of size measured from the left edge for x and from the top edge for
		/// y. For size (2,1) and pivot (0.5,0.5) the corners are (-1,-0.5), (-1,0.5), (1,0.5) and
		/// (1,-0.5). No colors or UVs are set.
		/// </summary>
		public static Mesh CreateQuadMesh(Vector2 size, Vector2 pivot)
		{
			var mesh = new Mesh();

			var vertices = new Vector3[]
			{
				new Vector3(-size.x * pivot.x, size.y * (pivot.y - 1)),
				new Vector3(-size.x * pivot.x, size.y * pivot.y),
				new Vector3(size.x * (1 - pivot.x), size.y * pivot.y),
				new Vector3(size.x * (1 - pivot.x), size.y * (pivot.y - 1)),
			};

			// Bottom-left, top-left, top-right then bottom-left, top-right, bottom-right, both
			// clockwise with y up like the other shapes here.
			var triangles = new int[] {0, 1, 2, 0, 2, 3};

			mesh.vertices = vertices;
			mesh.triangles = triangles;

			return mesh;
		}

		/// <summary>
		/// Produces a single fan with its hub at vertex 0, which is the layout
		/// FlipVerticalCircleVertices expects.
		/// </summary>
		public static Mesh CreateCircleMesh(float radius, int trianglesCount = 32)
		{
			var metaMesh = new MetaMesh();
			AddCircle(metaMesh.Vertices, metaMesh.Triangles, radius, 0, trianglesCount);

			ChangeCircleVertices(metaMesh.Vertices, 0, metaMesh.Vertices.Count,
				Vector3.zero, Vector2.zero, radius, 0, 360);

			return CreateMeshFrom(metaMesh);
		}

		#region tetragon
		public static void AddTetragon(MetaMesh metaMesh, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
		{
			AddTetragon(metaMesh.Vertices, metaMesh.Triangles, p0, p1, p2, p3);
		}

		public static void AddTetragon(MetaMesh metaMesh, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, Color color)
		{
			AddTetragon(metaMesh.Vertices, metaMesh.Triangles, metaMesh.Colors,
				p0, p1, p2, p3, color);
		}

		public static void AddTetragon(List<Vector3> vertices, List<int> triangles, List<Color> colors,
			Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, Color color)
		{
			AddTetragon(vertices, triangles, p0, p1, p2, p3);
			AddColors(colors, color, 4);
		}

		/// <summary>
		/// Appends the four points and splits the quad along the p0–p2 diagonal. The points should
		/// therefore run around the quad in order, and clockwise to match the other shapes.
		/// </summary>
		public static void AddTetragon(List<Vector3> vertices, List<int> triangles,
			Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
		{
			int vertexOffset = vertices.Count;
			vertices.Add(p0);
			vertices.Add(p1);
			vertices.Add(p2);
			vertices.Add(p3);

			triangles.Add(vertexOffset + 0);
			triangles.Add(vertexOffset + 1);
			triangles.Add(vertexOffset + 2);
			triangles.Add(vertexOffset + 0);
			triangles.Add(vertexOffset + 2);
			triangles.Add(vertexOffset + 3);
		}

		public static void AddTetragonTo(MetaMesh metaMesh, Vector3 p2, Vector3 p3, Color color)
		{
			AddTetragonTo(metaMesh.Vertices, metaMesh.Triangles, metaMesh.Colors, 
				p2, p3, color);
		}

		public static void AddTetragonTo(List<Vector3> vertices, List<int> triangles, List<Color> colors,
			Vector3 p2, Vector3 p3, Color color)
		{
			AddTetragonTo(vertices, triangles, p2, p3);
			AddColors(colors, color, 2);
		}

		/// <summary>
		/// Extends a strip by one quad, reusing the last two vertices already in the list as its
		/// first edge. The previous p3 acts as p0 and the previous p2 as p1, so the list needs at
		/// least two vertices, laid out as AddTetragon or an earlier call left them.
		/// </summary>
		public static void AddTetragonTo(List<Vector3> vertices, List<int> triangles, 
			Vector3 p2, Vector3 p3)
		{
			int vertexOffset = vertices.Count;
			vertices.Add(p2);
			vertices.Add(p3);

			// Gives (prev p3, prev p2, new p2) and (prev p3, new p2, new p3), the same winding as
			// AddTetragon.
			triangles.Add(vertexOffset - 1);
			triangles.Add(vertexOffset - 2);
			triangles.Add(vertexOffset + 0);
			triangles.Add(vertexOffset - 1);
			triangles.Add(vertexOffset + 0);
			triangles.Add(vertexOffset + 1);
		}
		#endregion

		#region circle
		/// <summary>
		/// The fan just appended is the last trianglesCount+2 vertices; they are moved so both hub
		/// and rim sit around center.
		/// </summary>
		public static void AddCircle(MetaMesh metaMesh, Vector2 center, float radius, Color color, int trianglesCount = 32)
		{
			AddCircle(metaMesh.Vertices, metaMesh.Triangles, metaMesh.Colors, radius, color,
				0, trianglesCount);
			ChangeCircleVertices(metaMesh.Vertices, metaMesh.Vertices.Count - trianglesCount - 2,
				trianglesCount + 2, center, center, radius, 0, 360);
		}

		public static void AddCircle(List<Vector3> vertices, List<int> triangles, List<Color> colors,
			float radius, Color color, float z = 0, int trianglesCount = 32)
		{
			AddCircle(vertices, triangles, radius, z, trianglesCount);
			AddColors(colors, color, trianglesCount + 2);
		}

		/// <summary>
		/// Appends trianglesCount+2 vertices: a hub, then a rim whose first and last points both
		/// lie at angle 0/360. The ring therefore closes without wrapping indices. With 4 triangles
		/// there are 6 vertices, and the rim sits at 0, 90, 180, 270 and 360 degrees.
		/// </summary>
		public static void AddCircle(List<Vector3> vertices, List<int> triangles, 
			float radius, float z = 0, int trianglesCount = 32)
		{
			int vertexOffset = vertices.Count;
			int circleVerticesCount = trianglesCount + 2;
			for (int i = 0; i < circleVerticesCount; i++)
			{
				vertices.Add(new Vector3(0, 0, z));
			}

			// Hub, next rim point, previous rim point; with rim angles rising counter-clockwise
			// this winds clockwise.
			for (int i = 0; i < trianglesCount; i++)
			{
				triangles.Add(vertexOffset);
				triangles.Add(vertexOffset + 2 + i);
				triangles.Add(vertexOffset + 1 + i);
			}

			ChangeCircleVertices(vertices, vertexOffset,
				circleVerticesCount, new Vector3(0, 0, z),
				new Vector3(0, 0, z), radius, 0, 360);
		}
		#endregion

		#region arc
		public static void AddArc(MetaMesh metaMesh, 
			Vector3 center, float startAngle, float endAngle, float radius,
			float thick, Color color,
			int segmentsCount = 16, bool roundedStart = false, bool roundedEnd = false, int roundedTrianglesCount = 8)
		{
			AddArc(metaMesh, center, startAngle, endAngle, radius, radius,
				thick, color, segmentsCount, roundedStart, roundedEnd, roundedTrianglesCount);
		}

		/// <summary>
		/// Angles here follow the usual convention, 0° along +x and rising counter-clockwise. The
		/// thickness is split evenly inside and outside both radii, so unequal radii give an
		/// elliptical band. The start and end angles are reordered to min→max. The band has
		/// 2*(segmentsCount+1) vertices.
		/// </summary>
		public static void AddArc(MetaMesh metaMesh,
			Vector3 center, float startAngle, float endAngle, float radiusX, float radiusY,
			float thick, Color color,
			int segmentsCount = 16, bool roundedStart = false, bool roundedEnd = false, int roundedTrianglesCount = 8)
		{
			float rx0 = radiusX - thick / 2;
			float rx1 = radiusX + thick / 2;
			float ry0 = radiusY - thick / 2;
			float ry1 = radiusY + thick / 2;

			float minAngle = Mathf.Min(startAngle, endAngle) * Mathf.Deg2Rad;
			float maxAngle = Mathf.Max(startAngle, endAngle) * Mathf.Deg2Rad;

			Vector3 p0 = new Vector3(rx1 * Mathf.Cos(minAngle), ry1 * Mathf.Sin(minAngle)) + center;
			Vector3 p1 = new Vector3(rx0 * Mathf.Cos(minAngle), ry0 * Mathf.Sin(minAngle)) + center;
			Vector3 p2 = Vector3.zero;
			Vector3 p3 = Vector3.zero;

			// The first segment lays down all four vertices; each later one adds only its two end
			// vertices and reuses the previous end edge.
			for (int i = 1; i <= segmentsCount; i++)
			{
				float currAngle = minAngle + (maxAngle - minAngle) * i / segmentsCount;
				p2 = new Vector3(rx0 * Mathf.Cos(currAngle), ry0 * Mathf.Sin(currAngle)) + center;
				p3 = new Vector3(rx1 * Mathf.Cos(currAngle), ry1 * Mathf.Sin(currAngle)) + center;

				if (i == 1)
				{
					AddTetragon(metaMesh, p0, p1, p2, p3, color);
				}
				else
				{
					AddTetragonTo(metaMesh, p2, p3, color);
				}
			}

			// AddCorner uses ChangeCircleVertices' angle convention, 90° behind this one. The cap
			// therefore spans directions min-180 to min in this convention, a half-disc pointing
			// backward along the arc's start.
			if (roundedStart)
			{
				AddCorner(metaMesh, (p0 + p1) / 2,
					Mathf.Min(startAngle, endAngle) - 270, Mathf.Min(startAngle, endAngle) - 90,
					thick / 2, roundedTrianglesCount, color);
			}

			if (roundedEnd)
			{
				AddCorner(metaMesh, (p2 + p3) / 2, Mathf.Max(startAngle, endAngle) - 90,
					Mathf.Max(startAngle, endAngle) + 90, thick / 2, roundedTrianglesCount, color);
			}
		}

		/// <summary>
		/// Picks the single-radius AddArc overload, with the middle radius and thickness max-min;
		/// min 1 and max 3 give radius 2 and thickness 2.
		/// </summary>
		public static void AddRing(MetaMesh metaMesh, float minRadius, float maxRadius, Color color,
			int segmentsCount = 32, Vector3 center = default(Vector3))
		{
			AddArc(metaMesh, center, 0, 360, (minRadius + maxRadius) / 2, maxRadius - minRadius,
				color, segmentsCount);
		}

		public static void AddCorner(MetaMesh metaMesh, Vector3 position, float startAngle, float endAngle,
			float radius, int trianglesCount, Color color)
		{
				AddCorner(metaMesh.Vertices, metaMesh.Triangles, position.x, position.y, position.z,
					startAngle, endAngle, radius, trianglesCount);
				AddColors(metaMesh.Colors, color, trianglesCount + 2);
		}

		/// <summary>
		/// Builds a fan and reshapes it into a pie slice from startAngle to endAngle, hub at
		/// (x,y,z), using ChangeCircleVertices' angle convention where 0° points up.
		/// </summary>
		public static void AddCorner(List<Vector3> vertices, List<int> triangles,
			float x, float y, float z,
			float startAngle, float endAngle, float radius, int trianglesCount)
		{
			int vertexOffset = vertices.Count;
			AddCircle(vertices, triangles, radius, z, trianglesCount);

			int circleVerticesCount = vertices.Count - vertexOffset;
			ChangeCircleVertices(vertices, vertexOffset, circleVerticesCount,
				new Vector3(x,y,z), new Vector3(x,y,z), radius, startAngle, endAngle);
		}
		#endregion

		#region line
		public static void AddLine(MetaMesh metaMesh, Vector3 start, Vector3 end, float thick, Color color,
			bool rounded = false, int roundedTrianglesCount = 12)
		{
			AddLine(metaMesh.Vertices, metaMesh.Triangles, metaMesh.Colors,
				start, end, thick, color, rounded, roundedTrianglesCount);
		}

		public static void AddLine(List<Vector3> vertices, List<int> triangles, List<Color> colors,
			Vector3 start, Vector3 end, float thick, Color color,
			bool rounded = false, int roundedTrianglesCount = 12)
		{
			AddLine(vertices, triangles, start, end, thick, rounded, roundedTrianglesCount);
			AddColors(colors, color, 4 + (rounded ? 2 * (roundedTrianglesCount + 2) : 0));
		}

		/// <summary>
		/// The quad edges are offset by thick/2 along the left-hand unit normal of start→end; the
		/// caps are half-discs pointing backward at start and forward at end.
		/// </summary>
		public static void AddLine(List<Vector3> vertices, List<int> triangles,
			Vector3 start, Vector3 end, float thick,
			bool rounded = false, int roundedTrianglesCount = 12)
		{
			Vector3 delta = end - start;
			Vector3 normalDelta = new Vector3(-delta.y, delta.x).normalized;
			AddTetragon(vertices, triangles,
				start + normalDelta * thick / 2,
				end + normalDelta * thick / 2,
				end - normalDelta * thick / 2,
				start - normalDelta * thick / 2);

			if (rounded)
			{
				// Vector2.Angle is unsigned (0–180), so downward directions are mirrored to
				// 360-angle to get the full heading.
				float angle = Vector2.Angle(Vector2.right,
					new Vector2(delta.x, delta.y));
				angle = delta.y > 0 ? angle : 360 - angle;
				AddCorner(vertices, triangles, start.x, start.y, start.z,
					angle, angle + 180, thick / 2, roundedTrianglesCount);
				AddCorner(vertices, triangles, end.x, end.y, end.z,
					angle - 180, angle, thick / 2, roundedTrianglesCount);
			}
		}

		/// <summary>
		/// Adds two quarter-discs of radius thick centered on the right-hand edge, which round only
		/// the left-hand edge at both ends. Each quarter-disc reaches thick beyond its endpoint, so
		/// callers inset the endpoints by the radius.
		/// </summary>
		public static void AddLineHalfRounded(MetaMesh metaMesh, Vector3 start, Vector3 end, float thick, Color color,
			int roundedTrianglesCount = 12)
		{
			AddLine(metaMesh, start, end, thick, color);
			Vector3 delta = end - start;
			Vector3 normalDelta = new Vector3(-delta.y, delta.x).normalized;
			float angle = Vector2.Angle(Vector2.right, new Vector2(delta.x, delta.y));
			angle = delta.y > 0 ? angle : 360 - angle;
			AddCorner(metaMesh, start - normalDelta * thick / 2, angle, angle + 90, thick, roundedTrianglesCount, color);
			AddCorner(metaMesh, end - normalDelta * thick / 2, angle - 90, angle, thick, roundedTrianglesCount, color);
		}
		#endregion

		#region rect
		public static void AddRect(MetaMesh metaMesh, Vector3 center, float width, float height, Color color)
		{
			float hw = width / 2;
			float hh = height / 2;
			AddTetragon(metaMesh,
				center + new Vector3(-hw, hh),
				center + new Vector3(hw, hh),
				center + new Vector3(hw, -hh),
				center + new Vector3(-hw, -hh),
				color);
		}

		/// <summary>
		/// Builds a cross of three quads, a full-height middle column plus left and right side
		/// strips, then four 6-triangle quarter-discs. The quarter-discs fill the inset corners,
		/// counter-clockwise from top-left.
		/// </summary>
		public static void AddRoundedRect(MetaMesh metaMesh, Vector3 center, float width, float height, float radius, Color color)
		{
			AddTetragon(metaMesh,
				center + new Vector3(-width / 2 + radius, height / 2),
				center + new Vector3(width / 2 - radius, height / 2),
				center + new Vector3(width / 2 - radius, -height / 2),
				center + new Vector3(-width / 2 + radius, -height / 2),
				color);

			AddTetragon(metaMesh,
				center + new Vector3(-width / 2, height / 2 - radius),
				center + new Vector3(-width / 2 + radius, height / 2 - radius),
				center + new Vector3(-width / 2 + radius, -height / 2 + radius),
				center + new Vector3(-width / 2, -height / 2 + radius),
				color);

			AddTetragon(metaMesh,
				center + new Vector3(width / 2 - radius, height / 2 - radius),
				center + new Vector3(width / 2, height / 2 - radius),
				center + new Vector3(width / 2, -height / 2 + radius),
				center + new Vector3(width / 2 - radius, -height / 2 + radius),
				color);

			AddCorner(metaMesh, center + new Vector3(-width / 2 + radius, height / 2 - radius),
				0, 90, radius, 6, color);
			AddCorner(metaMesh, center + new Vector3(-width / 2 + radius, -height / 2 + radius),
				90, 180, radius, 6, color);
			AddCorner(metaMesh, center + new Vector3(width / 2 - radius, -height / 2 + radius),
				180, 270, radius, 6, color);
			AddCorner(metaMesh, center + new Vector3(width / 2 - radius, height / 2 - radius),
				270, 360, radius, 6, color);
		}

		/// <summary>
		/// The rect covers all but the top radius band; the half-rounded line running left to right
		/// fills that band with its rounded side up.
		/// </summary>
		public static void AddRoundedInTopRect(MetaMesh metaMesh, Vector3 center,
			float width, float height, float radius, Color color)
		{
			AddRect(metaMesh, center - new Vector3(0, radius / 2), width, height - radius, color);
			AddLineHalfRounded(metaMesh,
				center + new Vector3(-width / 2 + radius, height / 2 - radius / 2),
				center + new Vector3(width / 2 - radius, height / 2 - radius / 2),
				radius, color, 6);
		}

		public static void AddRoundedInBottomRect(MetaMesh metaMesh, Vector3 center,
			float width, float height, float radius, Color color)
		{
			AddRect(metaMesh, center + new Vector3(0, radius / 2), width, height - radius, color);
			AddLineHalfRounded(metaMesh,
				center + new Vector3(width / 2 - radius, -height / 2 + radius / 2),
				center + new Vector3(-width / 2 + radius, -height / 2 + radius / 2),
				radius, color, 6);
		}

		public static void AddRoundedInLeftRect(MetaMesh metaMesh, Vector3 center,
			float width, float height, float radius, Color color)
		{
			AddRect(metaMesh, center + new Vector3(radius / 2, 0), width - radius, height, color);
			AddLineHalfRounded(metaMesh,
				center + new Vector3(-width / 2 + radius / 2, -height / 2 + radius),
				center + new Vector3(-width / 2 + radius / 2, +height / 2 - radius),
				radius, color, 6);
		}

		public static void AddRoundedInRightRect(MetaMesh metaMesh, Vector3 center,
			float width, float height, float radius, Color color)
		{
			AddRect(metaMesh, center + new Vector3(-radius / 2, 0), width - radius, height, color);
			AddLineHalfRounded(metaMesh,
				center + new Vector3(width / 2 - radius / 2, height / 2 - radius),
				center + new Vector3(width / 2 - radius / 2, -height / 2 + radius),
				radius, color, 6);
		}
		#endregion

		#region triangle
		public static void AddTriangle(MetaMesh metaMesh, Color color, Vector3 p0, Vector3 p1, Vector3 p2)
		{
			int vertexOffset = metaMesh.Vertices.Count;
			metaMesh.Vertices.Add(p0);
			metaMesh.Vertices.Add(p1);
			metaMesh.Vertices.Add(p2);
			metaMesh.Triangles.Add(vertexOffset);
			metaMesh.Triangles.Add(vertexOffset + 1);
			metaMesh.Triangles.Add(vertexOffset + 2);
			AddColors(metaMesh.Colors, color, 3);
		}

		/// <summary>
		/// Apex circle of the given radius is centered radius below the top; a is half the apex
		/// angle and b its complement.
		/// </summary>
		public static void AddTriangleWithRoundedTop(MetaMesh metaMesh, Vector3 center,
			float width, float height, float radius, Color color)
		{
			float a = Vector2.Angle(new Vector2(0, -height),
				new Vector2(0, -height) + new Vector2(width / 2, 0));
			float b = 90 - a;
			// Points at ±b from vertical on that circle form the chord where the trapezoid meets
			// the cap. For width 2, height 2 and radius 0.5: a≈26.57°, b≈63.43°, cropHeight≈0.276,
			// cropWidth≈0.447.
			float cropHeight = radius * (1f - Mathf.Cos(b * Mathf.Deg2Rad));
			float cropWidth = radius * Mathf.Sin(b * Mathf.Deg2Rad);

			Vector3 p0 = center + new Vector3(-width / 2, -height / 2);
			Vector3 p1 = center + new Vector3(-cropWidth, height / 2 - cropHeight);
			Vector3 p2 = center + new Vector3(cropWidth, height / 2 - cropHeight);
			Vector3 p3 = center + new Vector3(width / 2, -height / 2);

			Vector3 circlePoint = center + new Vector3(0, height / 2 - cropHeight);
			Vector2 circleCenter = new Vector2(center.x, center.y + height / 2 - radius);

			AddTetragon(metaMesh, p0, p1, p2, p3, color);

			int vertexOffset = metaMesh.Vertices.Count;
			AddCircle(metaMesh, circleCenter, radius, color, 8);

			int circleVerticesCount = metaMesh.Vertices.Count - vertexOffset;
			ChangeCircleVertices(metaMesh.Vertices, vertexOffset, circleVerticesCount, circlePoint,
				circleCenter, radius, -b, b);
		}
		#endregion

		public static void ChangeVerticesColor(Mesh mesh, Color color)
		{
			ChangeVerticesColor (mesh, color, 0, mesh.vertices.Length);
		}

		/// <summary>
		/// Keeps each vertex's rgb and replaces alpha; a mesh with no colors is left unchanged.
		/// </summary>
		public static void ChangeVerticesAlpha(Mesh mesh, float value)
		{
			var currColors = mesh.colors;
			for (int i = 0; i < currColors.Length; i++)
			{
				currColors [i] = new Color (currColors [i].r, currColors [i].g, currColors [i].b, value);
			}
			mesh.colors = currColors;
		}

		public static void SetVerticesColors(Mesh mesh, Color[] colors)
		{
			mesh.colors = colors;
		}

		#region flip
		/// <summary>
		/// Rewrites a single-fan circle mesh, hub at index 0, into the part of the disc on one side
		/// of a horizontal chord at y = radius*(2*progress-1). From the bottom, progress 0.5 fills
		/// the lower half and 1 the whole disc; otherwise the fill grows downward from the top.
		/// </summary>
		public static void FlipVerticalCircleVertices(Mesh mesh, float radius,
			float progress, bool fromBottom = true)
		{
			var newMesh = new MetaMesh();
			newMesh.Vertices.AddRange(mesh.vertices);
			newMesh.Triangles.AddRange(mesh.triangles);
			newMesh.Colors.AddRange(mesh.colors);
			// Maps progress 0..1 onto the chord height as a cosine, -1..1 from the bottom or 1..-1
			// from the top.
			progress = fromBottom ? 2 * progress - 1 : 1 - 2 * progress;

			Vector3 circleCenter = new Vector3(0, radius * progress, newMesh.Vertices[0].z);
			float angle = Mathf.Acos(progress);

			float startAngle = angle * Mathf.Rad2Deg;
			float endAngle = fromBottom ? 360 - startAngle : -startAngle;

			ChangeCircleVertices(newMesh.Vertices, 0,
				newMesh.Vertices.Count, circleCenter,
				Vector3.zero, radius, startAngle, endAngle);
			ApplyFor(mesh, newMesh);
		}
		#endregion

		/// <summary>
		/// Sets the first vertex as a hub and spreads the rest evenly from the smaller angle over
		/// |end-start| around circleCenter. Every vertex takes firstVertex's z. With 6 vertices
		/// over 0–360 the step is 90°.
		/// </summary>
		public static void ChangeCircleVertices(List<Vector3> vertices, int verticesOffset, int verticesCount,
			Vector3 firstVertex, Vector3 circleCenter, float radius, float startAngle = 0, float endAngle = 360)
		{
			int segmentsCount = verticesCount - 2;
			vertices[verticesOffset] = firstVertex;
			float angleStep = Mathf.Abs((endAngle - startAngle) / segmentsCount);
			startAngle = Mathf.Min(startAngle, endAngle);
			for (int i = 1; i < verticesCount; i++)
			{
				float currAngle = startAngle + (i - 1) * angleStep;
				float currAngleRad = currAngle * Mathf.Deg2Rad;
				// Angle 0 points up (+y) and 90 points left (-x), so this convention runs 90°
				// ahead of AddArc's.
				float x = -radius * Mathf.Sin(currAngleRad) + circleCenter.x;
				float y = radius * Mathf.Cos(currAngleRad) + circleCenter.y;
				vertices[verticesOffset + i] = new Vector3(x, y, firstVertex.z);
			}
		}

		/// <summary>
		/// A mesh without colors gets a fresh array of default (transparent black) colors first;
		/// the array is reassigned because mesh.colors hands back a copy.
		/// </summary>
		static void ChangeVerticesColor(Mesh mesh, Color color, int startIndex, int count)
		{
			var currColors = mesh.colors;
			if (currColors.Length == 0)
			{
				currColors = new Color[mesh.vertices.Length];
			}
			for (int i = 0; i < count; i++)
			{
				currColors[startIndex + i] = color;
			}
			mesh.colors = currColors;
		}

		/// <summary>
		/// Appends one color per vertex just added, keeping Colors aligned with Vertices.
		/// </summary>
		static void AddColors(List<Color> colors, Color color, int count)
		{
			for (int i = 0; i < count; i++)
			{
				colors.Add(color);
			}
		}
	}
}
