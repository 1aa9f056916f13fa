/*
 * Builds the letters screen background as a single mesh: alternating vertical colour stripes
 * across the whole view, then three racks. Each rack is a shadow shape followed by a lighter face
 * shape. All geometry is collected in one MetaMesh, applied to one Mesh, and parented under this
 * object.
 */
using UnityEngine;

using Velterel.Constants;
using Velterel.View.Utils;

namespace Velterel.View.LettersSubviews
{
	public class BackgroundSubview : MonoBehaviour 
	{
        static Color ColorFirst = ColorUtil.FromHex("d0f1f2");
        static Color ColorSecond = ColorUtil.FromHex("e2f7f7");
        static Color ColorRack = ColorUtil.FromHex("F8FAF5");
        static Color ColorRackShadow = ColorUtil.FromHex("344F66", 25);

        /// <summary>
        /// This is the target stripe width. The actual width is stretched so that whole stripes
        /// fill the view.
        /// </summary>
        static float SegmentWidth = 1;

        static float RackMarginX = 0.55f;
        static float RackHeight = 0.45f;
        static float RackCorner = 0.2f;

        public void CreateBackground()
        {
            Mesh mesh = new Mesh();
            MeshUtil.MetaMesh metaMesh = new MeshUtil.MetaMesh();

            AddStripes(metaMesh);
            AddRacks(metaMesh);

            MeshUtil.ApplyFor(mesh, metaMesh);

            GameObject backgroundObject = ViewUtil.CreateSimpleMesh("Background", mesh);
            backgroundObject.transform.SetParent(gameObject.transform, false);
        }

        void AddStripes(MeshUtil.MetaMesh metaMesh)
        {
            // Truncating and then dividing makes the stripes fill the view exactly. With a view
            // width of 17.8 there are 17 stripes, each about 1.047 wide.
            int segmentsCount = (int)(ViewValues.ViewWidth / SegmentWidth);
            float needSegmentWidth = ViewValues.ViewWidth / segmentsCount;

            for (int i = 0; i < segmentsCount; i++)
            {
                Vector3 leftTop = new Vector3(-ViewValues.ViewWidthHalf + i * needSegmentWidth, ViewValues.ViewHeightHalf);
                Vector3 rightTop = new Vector3(-ViewValues.ViewWidthHalf + (i + 1) * needSegmentWidth, ViewValues.ViewHeightHalf);
                Vector3 rightBottom = new Vector3(-ViewValues.ViewWidthHalf + (i + 1) * needSegmentWidth, -ViewValues.ViewHeightHalf);
                Vector3 leftBottom = new Vector3(-ViewValues.ViewWidthHalf + i * needSegmentWidth, -ViewValues.ViewHeightHalf);

                // Even stripes take ColorFirst and odd ones take ColorSecond.
                MeshUtil.AddTetragon(metaMesh, leftTop, rightTop, rightBottom, leftBottom,
                    i % 2 == 0 ? ColorFirst : ColorSecond);
            }
        }

        void AddRacks(MeshUtil.MetaMesh metaMesh)
        {
            // These Y values must stay equal to RacksY in AnimationsSubview, where the letters are
            // placed.
            float[] racksY = new float[]
            {
                ViewValues.ViewHeightHalf - 3.4f,
                ViewValues.ViewHeightHalf - 6.4f,
                ViewValues.ViewHeightHalf - 9.4f, 
            };

            for (int i = 0; i < racksY.Length; i++)
            {
                // Each rack appends four pieces in this order: shadow straight part, shadow
                // rounded part, face straight part, face rounded part.
                MeshUtil.AddLine(metaMesh, new Vector3(-ViewValues.ViewWidthHalf + RackMarginX, racksY[i]),
                    new Vector3(ViewValues.ViewWidthHalf - RackMarginX, racksY[i]), RackHeight, ColorRackShadow);
                // The rounded parts run right to left and are inset by RackCorner at both ends.
                // With RackHeight 0.45 and RackCorner 0.2, this one lies at rackY − 0.325.
                MeshUtil.AddLineHalfRounded(metaMesh, new Vector3(ViewValues.ViewWidthHalf - RackMarginX - RackCorner,
                        racksY[i] - RackCorner / 2 - RackHeight / 2),
                    new Vector3(-ViewValues.ViewWidthHalf + RackMarginX + RackCorner, racksY[i] - RackCorner / 2 - RackHeight / 2),
                    RackCorner, ColorRackShadow);
                // The face is the shadow raised by RackCorner / 2 and thinned by RackCorner. Its
                // straight part sits at rackY + 0.1 with height 0.25, and its rounded part at
                // rackY − 0.125, so the shadow shows below it.
                MeshUtil.AddLine(metaMesh, new Vector3(-ViewValues.ViewWidthHalf + RackMarginX, racksY[i] + RackCorner / 2),
                    new Vector3(ViewValues.ViewWidthHalf - RackMarginX, racksY[i] + RackCorner / 2),
                    RackHeight - RackCorner, ColorRack);
                MeshUtil.AddLineHalfRounded(metaMesh, new Vector3(ViewValues.ViewWidthHalf - RackMarginX - RackCorner,
                    racksY[i] + RackCorner / 2 - RackHeight / 2), 
                        new Vector3(-ViewValues.ViewWidthHalf + RackMarginX + RackCorner, racksY[i] + RackCorner / 2 - RackHeight / 2),
                    RackCorner, ColorRack);
            }
        }
	}
}
