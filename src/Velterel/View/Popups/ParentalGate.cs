/*
 * Runs a parental gate popup in which the user must press number toggles in the order shown as
 * localized words. Three distinct numbers from 1 to 9 are drawn once per popup instance, and every
 * reset replays the same sequence. A correct press removes the head of _requiredNumbersList and
 * colours the words answered so far. A wrong press counts a mistake for the current position,
 * shakes the toggles and restarts from the first number. More than MaxMistakesCount mistakes at
 * one position, or closing the popup, finishes with false, while completing the sequence finishes
 * with true. Finish plays a sound and fades out, then passes the result to the callback given to
 * Show.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Velterel.View.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Velterel.Service;
using Velterel.Model;

namespace Velterel.View.Popups
{
    public class ParentalGate : FadingEventView, IPopup
	{
        private const int MaxMistakesCount = 4;

        [SerializeField]
        private TextMeshProUGUI _questText;

        [SerializeField]
        private Transform _togglesContainer;

        System.Action<object> _onFinish = delegate { };

        List<int> _requiredNumbersList;
        private int[] _requiredNumbers;

        /// <summary>
        /// There is one mistake counter per position in the sequence. Counters carry across resets,
        /// and a correct answer at a position clears only that position's counter.
        /// </summary>
        int[] _mistakesCount = new int[3];
        
        void IPopup.Show(Transform gamePopupsRoot, System.Action<object> OnFinish, object extraData)
        {
            _onFinish = OnFinish;
            FadeIn(0.5f, 0f);
			ResetParentalGate();
            StartCoroutine(PlayVoiceOverCoroutine());

            AnalyticsService.Log("ParentalGateOpened", AnalyticsService.CurrentLocation.ToString(),string.Empty);
        }

		public void OnClose()
		{
			// Close is ignored unless the view is interactable.
			if (IsInteractable) 
			{
                AnalyticsService.Log("ParentalCloseTap", AnalyticsService.CurrentLocation.ToString(), string.Empty);
                Finish(false);
			}
		}

        public void OnCircleTap()
        {
            // A circle tap replays the voice-over only when the voice-over channel is free.
            if (SoundService.IsVoiceOverChannelFree())
            {
                SoundService.PlayLocalizedSound("ParentalGate");
            }
        }

		public void OnNumberPressed(Toggle toggle)
		{
			// Off events are ignored, including those raised by toggle.isOn = false and
			// ResetToggles below.
			if (!toggle.isOn)
			{
				return;
			}
			// Each toggle's GameObject name must be its digit, or int.Parse throws.
			int number = int.Parse(toggle.name);
			if (number == _requiredNumbersList [0]) 
			{
                // reset mistakes count only if answer was correct
				_mistakesCount[_mistakesCount.Length - _requiredNumbersList.Count] = 0;

				_requiredNumbersList.RemoveAt(0);
				UpdateTexts(_requiredNumbers.Length - _requiredNumbersList.Count);

				if(_requiredNumbersList.Count == 0)
				{
                    AnalyticsService.Log("ParentalGateSuccess", AnalyticsService.CurrentLocation.ToString(), string.Empty);
					Finish(true);
				}
			} 
			else 
			{
				_mistakesCount [_mistakesCount.Length - _requiredNumbersList.Count] ++;

				toggle.isOn = false;
				// The check uses >, so the fifth wrong press at the same position ends the gate.
				if(_mistakesCount [_mistakesCount.Length - _requiredNumbersList.Count] > MaxMistakesCount)
				{
                    AnalyticsService.Log("ParentalGateFail", AnalyticsService.CurrentLocation.ToString(), string.Empty);
					Finish(false);
				}
				ShakeToggles(3);
				ResetParentalGate ();
			}
		}

		public override void HandleAndroidBackButtonPressed()
		{
			OnClose ();
		}

		private void Finish(bool result)
		{
            if (result)
            {
                SoundService.PlaySound(Velterel.Service.SoundService.SFX.Common.UI_ParentalGateSlide);
            }
            else
            {
                SoundService.PlaySound("Common/GateWrong");
            }
			StartCoroutine (FinishCoroutine(result));
		}

		private IEnumerator FinishCoroutine(bool result)
		{
			FadeOut(1f, 0f);
			yield return new WaitForSeconds(0.5f);
			_onFinish (result);
		}

		private void ResetParentalGate()
		{
			CreateOrUpdateRequirement();
			UpdateTexts(0);
			ResetToggles();
		}

		/// <summary>
		/// _requiredNumbers is null only on the first call. After that, the list is refilled from
		/// the stored array, so the sequence never changes.
		/// </summary>
		void CreateOrUpdateRequirement()
		{
            _requiredNumbersList = new List<int>();
            if (_requiredNumbers == null)
			{
                while (_requiredNumbersList.Count < 3) 
				{
					// The int overload of Random.Range excludes the upper bound, so rnd falls
					// between 1 and 9. Duplicates are rejected until three distinct values exist.
					int rnd = Random.Range (1, 10);
                    if (!_requiredNumbersList.Contains(rnd)) 
					{
                        _requiredNumbersList.Add(rnd);
					}
				}
				
				_requiredNumbers = _requiredNumbersList.ToArray ();
			}
            else
            {
                for (int i = 0; i < _requiredNumbers.Length; i++)
                {
                    _requiredNumbersList.Add(_requiredNumbers[i]);
                }
            }
		}
		
		void UpdateTexts(int rightAnswers)
		{
			string questText = string.Empty;
			for(int i = 0; i < _requiredNumbers.Length; i ++)
			{
				string numberText = GetTextForNumber (_requiredNumbers [i]);
				
				if(i < rightAnswers)
				{
					// Already answered numbers are wrapped in a TextMeshPro colour tag.
					numberText = "<color=#FEB940>" + numberText + "</color>";
				}

				// A separator follows only the first two entries, which matches the three-number
				// sequence.
				if(i < 2)
				{
					numberText += ", ";
				}
									
				questText += numberText;
			}
			
			_questText.text = questText;
		}

		void ResetToggles()
		{
			Toggle[] toggles = _togglesContainer.GetComponentsInChildren<Toggle> ();
			foreach (Toggle t in toggles) 
			{
				t.isOn = false;
			}
		}
		
		private void ShakeToggles(int loopCount = 3)
		{
			// Each level moves left by 50, then right by 50, for 0.05 seconds each. Calling with 3
			// runs levels 3, 2, 1 and 0, giving four swings before the container returns to 0,
			// which takes 0.45 seconds in total.
			_togglesContainer.DOLocalMoveX (-50f, 0.05f).SetEase (Ease.Linear).OnComplete(delegate 
            {
			    _togglesContainer.DOLocalMoveX (50f, 0.05f).SetEase (Ease.Linear).OnComplete(delegate
				{
				    if(loopCount <= 0)
				    {
					    _togglesContainer.DOLocalMoveX (0f, 0.05f).SetEase (Ease.Linear);
				    }
				    else
				    {
					    ShakeToggles(loopCount - 1);
				    }
				});
            });
		}

		private string GetTextForNumber(int number)
		{			
			string text = string.Empty;
			// Numbers outside 1 to 9 produce an empty string.
			switch (number) {
			case 1: text = LocalizationModel.GetStringFor("ONE"); break;
			case 2: text = LocalizationModel.GetStringFor("TWO"); break;
			case 3: text = LocalizationModel.GetStringFor("THREE"); break;
			case 4: text = LocalizationModel.GetStringFor("FOUR"); break;
			case 5: text = LocalizationModel.GetStringFor("FIVE"); break;
			case 6: text = LocalizationModel.GetStringFor("SIX"); break;
			case 7: text = LocalizationModel.GetStringFor("SEVEN"); break;
			case 8: text = LocalizationModel.GetStringFor("EIGHT"); break;
			case 9: text = LocalizationModel.GetStringFor("NINE"); break;
			}
			
			return text;
		}

        IEnumerator PlayVoiceOverCoroutine()
        {
            yield return new WaitForSeconds(1f);
            SoundService.PlayLocalizedSound("ParentalGate");
        }
	}
}
