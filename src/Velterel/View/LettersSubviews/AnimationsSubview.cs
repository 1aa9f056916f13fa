/*
 * Lays out the alphabet as letter items on three racks. CreateAnimations first builds every item,
 * because the layout needs each item's Width. It then computes one scale that lets every rack fit
 * and places each rack's items left to right from its margin.
 */
using UnityEngine;
using System.Collections.Generic;

using Velterel.View.Utils;
using Velterel.Constants;
using Velterel.View.LettersItems;

namespace Velterel.View.LettersSubviews
{
	public class AnimationsSubview : MonoBehaviour
	{
        List<AnimationItem>[] ItemsOnRack = new List<AnimationItem>[]
        {
            new List<AnimationItem>(), new List<AnimationItem>(), new List<AnimationItem>()
        };

        /// <summary>
        /// These offsets match those in BackgroundSubview.AddRacks. Changing one without the other
        /// moves the letters off the drawn racks.
        /// </summary>
        float[] RacksY = new float[]
        {
            ViewValues.ViewHeightHalf - 3.4f,
            ViewValues.ViewHeightHalf - 6.4f,
            ViewValues.ViewHeightHalf - 9.4f, 
        };

        static string[][] LettersOnRack = new string[][]
        {
            new string[] {"A", "B", "C", "D", "E", "F", "G", "H", "I"},
            new string[] {"J", "K", "L", "M", "N", "O", "P", "Q", "R"},
            new string[] {"S", "T", "U", "V", "W", "X", "Y", "Z"}
        };

        /// <summary>
        /// These are the left margins per rack. The width check in GetNeedScale reserves the same
        /// margin on the right.
        /// </summary>
        static float[] MarginsX = new float[] { 1.75f, 0.95f, 1.55f };
        static float GapX = 0.5f; 

        public void CreateAnimations()
        {
            for (int i = 0; i < 3; i++)
            {
                CreateAnimationsFor(RacksY[i], LettersOnRack[i], ItemsOnRack[i]);
            }

            AlignAnimations();
        }

        void CreateAnimationsFor(float y, string[] letters, List<AnimationItem> items)
        {
            for (int i = 0; i < letters.Length; i++)
            {
                GameObject item = new GameObject(letters[i]);
                item.transform.SetParent(gameObject.transform, false);

                AnimationItem animationItem = item.AddComponent<AnimationItem>();
                animationItem.Init(letters[i]);

                items.Add(animationItem);
            }
        }

        void AlignAnimations()
        {
            // One scale is shared by all racks, so every letter is drawn at the same size.
            float scale = GetNeedScale();

            for (int i = 0; i < ItemsOnRack.Length; i++)
            {
                AlignItemsOnRack(ItemsOnRack[i], RacksY[i], -ViewValues.ViewWidthHalf + MarginsX[i], scale);
            }
        }

        void AlignItemsOnRack(List<AnimationItem> items, float y, float startX, float scale)
        {
            float x = startX;

            for (int i = 0; i < items.Count; i++)
            {
                items[i].Transform.localScale = new Vector3(scale, scale, 1);
                items[i].Transform.localPosition = new Vector3(x, y, 0);

                // The gap is added unscaled while the item width is scaled, which matches how
                // GetNeedScale reserves the gaps.
                x += GapX + scale * items[i].Width;
            }
        }

        /// <summary>
        /// Returns the smallest ratio of available width to total item width over all racks, capped
        /// at 1 so letters never grow. With a view width of 20, rack 0 has 20 − 2·1.75 − 8·0.5 =
        /// 12.5 available. If its widths sum to 15, the scale is about 0.83, and the other racks
        /// can only lower it.
        /// </summary>
        float GetNeedScale()
        {
            float scale = 1f;

            for (int i = 0; i < ItemsOnRack.Length; i++)
            {
                float sumWidth = 0;
                ItemsOnRack[i].ForEach((item) => sumWidth += item.Width);

                float availableWidth = ViewValues.ViewWidth - 2 * MarginsX[i] - (ItemsOnRack[i].Count - 1) * GapX;

                scale = Mathf.Min(scale, availableWidth / sumWidth);
            }

            return scale;
        }
	}
}
