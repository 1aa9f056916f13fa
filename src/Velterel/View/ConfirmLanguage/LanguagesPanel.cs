/*
 * Runs a horizontal, snapping scroll strip of flags in which flag i stands for the language whose
 * enum value is i + 1. ShowFor enlarges the current flag and starts InitCoroutine. After one
 * frame, that coroutine pads both ends and shows only the selected flag. It then calls ShowAll,
 * which reveals every flag and, a frame later, scrolls to the selected one. During a fast drag,
 * OnScrollValueChanged selects the flag nearest the viewport centre. Once the drag slows,
 * LateUpdate eases the strip onto that flag. _currentIndex holds the flag being snapped to, and -1
 * means nothing is pending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Velterel.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Velterel.View.ConfirmLanguage
{
    public class LanguagesPanel : MonoBehaviour
    {
        [SerializeField]
        private LayoutElement _layoutElementSpaceLeft, _layoutElementSpaceRight;

        [SerializeField]
        private List<RectTransform> _flags;

        [SerializeField]
        private ScrollRect _scrollRect;

        public Action<LocalizationLanguage> OnLanguageSelected = language => { };

	    public Action OnConfirmed = () => { };

        public bool IsShowed { get; private set; }

        private LocalizationLanguage _languageSelected;

        /// <summary>
        /// Both widths are filled in by the coroutines. _viewportWidth is set in InitCoroutine and
        /// _contentWidth in SetScrollPositionForSelectedLanguage.
        /// </summary>
        private float _viewportWidth, _contentWidth;

		int _currentIndex = -1;

		Transform _currentFlag;

        public void OnScrollValueChanged()
		{
			int closestIndex = 0;
			float minDistance = float.MaxValue;
			
			// While a snap target exists and the drag is slower than 500 units per second,
			// LateUpdate owns the position, so this method does not retarget.
			if (_currentIndex >= 0 && Mathf.Abs(_scrollRect.velocity.x) < 500f)
				return;
			
			for (int i = 0; i < _flags.Count; i ++)
			{
				// The midpoint of the flag's offsets is used as its x position within the content.
				float flagX = (_flags[i].offsetMin.x + _flags[i].offsetMax.x) / 2f;
				
				// Converts the flag's centre into the normalized scroll value that puts it in the
				// middle of the viewport. For example, with content 2000, viewport 800 and flag
				// centre 1000, the result is (1000 - 400) / 1200 = 0.5.
				float normalizedContentPosition = (flagX - _viewportWidth / 2f) / (_contentWidth - _viewportWidth);
				
				float distance = Mathf.Abs(_scrollRect.horizontalNormalizedPosition - normalizedContentPosition);
				if(distance < minDistance)
				{
					minDistance = distance;
					closestIndex = i;
				}
			}
			
			// Selection only changes when the nearest flag differs from the selected one, so a
			// drag within one flag does not refire OnLanguageSelected.
			if((closestIndex + 1) != (int)_languageSelected)
			{
				SelectLanguage((LocalizationLanguage)(closestIndex + 1));
			}
		}

        public void ShowFor(LocalizationLanguage language)
        {
            _languageSelected = language;
			
			_currentFlag = _flags[(int)_languageSelected - 1];

			// A 1.2x scale marks the selected flag. SelectLanguage moves this highlight to other
			// flags later.
			_currentFlag.DOScale(new Vector3(1.2f, 1.2f, 1f), 0.3f);

			StartCoroutine(InitCoroutine());
        }

        public void ShowAll()
        {
            IsShowed = true;
            
            foreach (var flag in _flags)
            {
                flag.gameObject.SetActive(true);
            }

            StartCoroutine(SetScrollPositionForSelectedLanguage());

            // Scrolling was turned off in InitCoroutine and is turned back on here.
            _scrollRect.enabled = true;
        }
        
        private void Awake()
        {
            IsShowed = false;
        }

	    private void LateUpdate()
		{
			if (Mathf.Abs (_scrollRect.velocity.x) <= 500f && _currentIndex >= 0) 
			{
				float flagX = (_flags[_currentIndex].offsetMin.x + _flags[_currentIndex].offsetMax.x) / 2f;
				
				float normalizedContentPosition = (flagX - _viewportWidth / 2f) / (_contentWidth - _viewportWidth);

				// Within 0.01 of the target, the strip snaps exactly onto the flag, stops its
				// momentum and clears the target.
				bool isCaught = Mathf.Abs(_scrollRect.horizontalNormalizedPosition - normalizedContentPosition) <= 0.01f;
				if(isCaught)
				{
					_scrollRect.horizontalNormalizedPosition = normalizedContentPosition;
					_scrollRect.velocity = Vector2.zero;
                    _currentIndex = -1;
                }
				else
				{
					// Moves at most 0.5 of the normalized range per second toward the flag's
					// centred position.
					_scrollRect.horizontalNormalizedPosition = Mathf.MoveTowards(_scrollRect.horizontalNormalizedPosition, normalizedContentPosition, Time.deltaTime * 0.5f);
				}
			}
		}

        private void SelectLanguage(LocalizationLanguage language)
        {
            _languageSelected = language;
            _currentIndex = (int)_languageSelected - 1;
            // DOKill stops any scale tween still running, so the shrink and grow animations cannot
            // fight over the same flag.
            _currentFlag.DOKill();
            _currentFlag.DOScale(new Vector3(1f, 1f, 1f), 0.3f);

			_currentFlag = _flags[_currentIndex];
			_currentFlag.DOKill();
			_currentFlag.DOScale(new Vector3(1.2f, 1.2f, 1f), 0.3f);
			
            OnLanguageSelected(_languageSelected);
        }

        private void LanguageItemClickedHandler(LocalizationLanguage language)
	    {
	        // Tapping the flag that is already selected confirms it. Tapping any other flag only
	        // selects it.
	        if (_languageSelected == language)
	        {
	            OnConfirmed();
	        }
	        else
	        {
				SelectLanguage(language);
			}
		}
        
        IEnumerator InitCoroutine()
        {
            // Waits for the end of the frame so the layout has given the viewport and flags their
            // real sizes.
            yield return new WaitForEndOfFrame ();

            // Each spacer is half the viewport minus half the end flag, so the first and last
            // flags can reach the centre. For example, a viewport of 800 and a flag of 200 give
            // 300.
            _layoutElementSpaceLeft.minWidth = _scrollRect.viewport.rect.width / 2f - _flags [0].rect.width / 2f;
            _layoutElementSpaceRight.minWidth = _scrollRect.viewport.rect.width / 2f - _flags [ _flags.Count - 1 ].rect.width / 2f;
            _viewportWidth = _scrollRect.viewport.rect.width;

            for (int i = 0; i < _flags.Count; i++)
            {
                _flags [i].gameObject.SetActive((int)_languageSelected - 1 == i);
                // Click handlers are assigned rather than added, which replaces any earlier
                // handler.
                _flags [i].gameObject.GetComponent<LanguageItem> ().OnClicked = LanguageItemClickedHandler;
            }

            _scrollRect.horizontalNormalizedPosition = 0.5f;
            _scrollRect.enabled = false;

            ShowAll();        
        }
        
        private IEnumerator SetScrollPositionForSelectedLanguage()
        {
            yield return new WaitForEndOfFrame();

            _contentWidth = _scrollRect.content.rect.width;
            float flagX = (_flags [(int)_languageSelected - 1].offsetMin.x + _flags [(int)_languageSelected - 1].offsetMax.x) / 2f;

            _scrollRect.horizontalNormalizedPosition = (flagX - _viewportWidth / 2f) / (_contentWidth - _viewportWidth);
        }
    }
}
