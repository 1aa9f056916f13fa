/*
 * Each frame, sets a button's fill from ContentService.VideoProgress by splitting its width
 * between two mask layers, and shows sparks once progress is complete and the video has not been
 * played yet.
 */
using UnityEngine;

using Velterel.Service;
using Velterel.Model;
using Velterel.View.Utils;
using Velterel.View.Components;

namespace Velterel.View.HomeSubviews
{
    public class VideoButtonSubview : MonoBehaviour
    {
        #region Private fields

        [SerializeField] MeshColorsChanger _baseColorsChanger;
        [SerializeField] MeshColorsChanger _baseMaskColorsChanger;
        [SerializeField] MeshColorsChanger _secondMaskColorsChanger;

        [SerializeField] Transform _baseMaskScaler;
        [SerializeField] Transform _secondMaskScaler;

        [SerializeField] GameObject _sparks;

        #endregion

        #region MonoBehaviour

        void Awake()
        {
            // Each changer's base colours are initialised before its multiply colour is set. The
            // base is tinted gray and both masks start fully clear.
            _baseColorsChanger.InitBaseColors();
            _baseColorsChanger.SetMultiplyColor(Color.gray);

            _baseMaskColorsChanger.InitBaseColors();
            _baseMaskColorsChanger.SetMultiplyColor(Color.clear);

            _secondMaskColorsChanger.InitBaseColors();
            _secondMaskColorsChanger.SetMultiplyColor(Color.clear);
        }

        void Update()
        {
            // The two masks share the width: at progress 0.3 the second mask is scaled to 0.3 in X
            // and the base mask to 0.7.
            _secondMaskScaler.localScale = new Vector3(ContentService.VideoProgress, 1, 1);
            _baseMaskScaler.localScale = new Vector3(1 - ContentService.VideoProgress, 1, 1);

            // Progress must equal exactly 1, so a value just under 1 keeps the sparks off.
            _sparks.SetActive(ContentService.VideoProgress == 1 && !ContentModel.IsVideoPlayedYet());
        }

        #endregion
    }
}
