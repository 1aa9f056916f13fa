/*
 * Maps screen size to world units. Height is fixed at 10.8 and width follows the screen aspect
 * ratio, so 1920×1080 gives 19.2, matching ReferenceViewWidth.
 */
using UnityEngine;

namespace Velterel.Constants
{
    public static class ViewValues
    {
        public static float ViewHeight = 10.8f;
        /// <summary>
        /// Computed once at class initialization; later changes to ViewHeight do not update it.
        /// </summary>
        public static float ViewHeightHalf = ViewHeight / 2;

        public static float ViewWidth
        {
            get
            {
                return ((float)Screen.width / Screen.height) * ViewHeight;
            }
        }

        public static float ViewWidthHalf
        {
            get
            {
                return ViewWidth / 2;
            }
        }

        public static float ReferenceViewWidth = 19.2f;
        public static float PixelsToUnits = 0.01f;

        public static float CameraPixelsToUnits
        {
            get
            {
                // Orthographic size is half the visible height, so a size of 5.4 over 1080 pixels
                // gives 0.01.
                return (2 * Camera.main.orthographicSize) / Camera.main.pixelHeight;
            }
        }
    }
}
