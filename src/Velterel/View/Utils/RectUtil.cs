/*
 * Returns the uniform scale that makes a size cover (larger ratio) or fit inside (smaller ratio) a
 * container, and the scaled size; 4×2 into 2×2 fills at 1 to 4×2 and fits at 0.5 to 2×1.
 */
using UnityEngine;

namespace Velterel.View.Utils
{
	public static class RectUtil
	{
		public static float ScaleToFillValue(Vector2 dimensions, Vector2 container)
		{
			return Mathf.Max(container.x / dimensions.x, container.y / dimensions.y);
		}

		public static float ScaleToFitValue(Vector2 dimensions, Vector2 container)
		{
			return Mathf.Min(container.x / dimensions.x, container.y / dimensions.y);
		}

		public static Vector2 Fill(Vector2 dimensions, Vector2 container)
		{
			var ratio = ScaleToFillValue(dimensions, container);
			return new Vector2(dimensions.x * ratio, dimensions.y * ratio);
		}

		public static Vector2 Fit(Vector2 dimensions, Vector2 container)
		{
			var ratio = ScaleToFitValue(dimensions, container);
			return new Vector2(dimensions.x * ratio, dimensions.y * ratio);
		}
	}
}
