/*
 * Shows a tab whose badge reflects content counts read from ContentModel, and moves the tab
 * between a shown and a hidden position. UpdateState snaps position and visibility and picks one
 * of four badge looks, while Hide only slides the tab down.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

using Velterel.Model;

namespace Velterel.View.HomeSubviews
{
	public class TabSubview : MonoBehaviour
	{
        #region Private fields

        [SerializeField] TextMeshPro _textNumber;
        [SerializeField] GameObject _tabSimple;
        [SerializeField] GameObject _tabWithCircle;
        [SerializeField] GameObject _downloadArrow;

        #endregion

        #region Public fields

        public bool IsActive { get; private set; }

        #endregion

        #region Public methods

        public void UpdateState(bool isActive)
        {
            IsActive = isActive;
            gameObject.SetActive(isActive);
            // This snaps without animation. Only Hide tweens.
            transform.localPosition = isActive ? ShownPosition : HiddenPosition;

            int newCount = ContentModel.GetNewItemsNumber();
            int installedCount = ContentModel.GetInstalledAppsNumber();
            int needUpdateCount = ContentModel.GetNeedUpdateAppsNumber();

            // Cases are checked in priority order. Nothing installed shows the circle with the
            // download arrow and no text. Otherwise new items show "!", then pending updates show
            // their count, and the plain tab appears only when none of these apply. For example, 3
            // installed, 0 new and 2 to update gives the circled tab with "2".
            if (installedCount == 0)
            {
                _tabWithCircle.SetActive(true);
                _tabSimple.SetActive(false);
                _downloadArrow.SetActive(true);

                _textNumber.text = string.Empty;
            }
            else if (newCount > 0)
            {
                _tabWithCircle.SetActive(true);
                _tabSimple.SetActive(false);
                _downloadArrow.SetActive(false);

                _textNumber.text = "!";
            }
            else if (needUpdateCount > 0)
            {
                _tabWithCircle.SetActive(true);
                _tabSimple.SetActive(false);
                _downloadArrow.SetActive(false);

                _textNumber.text = needUpdateCount.ToString();
            }
            else
            {
                _tabWithCircle.SetActive(false);
                _tabSimple.SetActive(true);
                _downloadArrow.SetActive(false);

                _textNumber.text = string.Empty;
            }
        }

        public void Hide()
        {
            // The tab is marked inactive but its GameObject stays active, so the half-second slide
            // to the hidden Y stays visible. X and Z are left unchanged.
            IsActive = false;
            transform.DOLocalMoveY(HiddenPosition.y, 0.5f);
        }

        #endregion

        #region Private statics

        /// <summary>
        /// Shown Y works out to -4.81 and hidden Y to -6.5, both at Z 5.
        /// </summary>
        static Vector3 ShownPosition = new Vector3(0, -5 + 0.19f, 5);
        static Vector3 HiddenPosition = new Vector3(0, -5 - 1.5f, 5);

        #endregion
    }
}
