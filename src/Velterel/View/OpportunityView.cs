/*
 * Shows a full-screen overlay with a scrollable row of opportunity items, a character and a speech
 * bubble. Awake builds the items and starts the intro animation. Expanding an item swaps the
 * bubble text, and a download request opens the store, through a parental gate if the app isn't
 * installed. The cross, a background tap or the back key fade everything out and then call
 * OnFinish. Closing is blocked during the intro and can start only once.
 */
using System;
using System.Collections;
using DG.Tweening;
using Velterel.Constants;
using Velterel.Model;
using Velterel.Service;
using Velterel.View.Components;
using Velterel.View.OpportunityItems;
using Velterel.View.Utils;
using UnityEngine;

namespace Velterel.View
{
	public class OpportunityView : BaseView
	{
		[SerializeField] private MeshesFader _crossMeshesFader;
		[SerializeField] private TouchDispatcher _backTouchDispatcher;
		[SerializeField] private Transform _paper;
		[SerializeField] private Transform _bubble;
		[SerializeField] private Transform _david;
		[SerializeField] private Transform _davidHands;
		[SerializeField] private Transform _davidWithBubble;
		[SerializeField] private TMPro.TextMeshPro _text;

		/// <summary>
		/// Defaults to an empty delegate so FinishCoroutine can call it without a null check.
		/// </summary>
		public Action OnFinish = () => { };

		/// <summary>
		/// Stays true until ShowInCoroutine has waited 1.3 seconds and scheduled its last tweens,
		/// which blocks closing.
		/// </summary>
		private bool _isShowInNow = true;
		private bool _isFinishNow;
		private MeshesFader _backgroundMeshesFader;

		private static Color BackgroundStart = ColorUtil.FromHex("344F66", 0);
		private static Color BackgroundFinish = ColorUtil.FromHex("344F66", 178);

		private OpportunityItem _currentItem;

		public void OnCrossClick()
		{
			// The flag is set before the coroutine starts, so repeated clicks cannot start a
			// second fade-out.
			if(!_isFinishNow && !_isShowInNow)
			{
				_isFinishNow = true;
				StartCoroutine(FinishCoroutine());
			}
		}

		protected override void Awake()
		{
			base.Awake();

			InitItems();

			StartCoroutine(ShowInCoroutine());
		}

		protected override void Start()
		{
			base.Start();

			AnalyticsService.Log("OpportunitiesOpened", string.Empty, string.Empty);
			AnalyticsService.HandleOpportunitiesStarted();

			// A tap on the background behaves exactly like the cross.
			_backTouchDispatcher.OnTouched = (obj) => { OnCrossClick(); };
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			//to be called also on android close event
			AnalyticsService.HandleOpportunitiesClosed();
		}

		public override void HandleAndroidBackButtonPressed()
		{
			if(!PopupSystem.Instance.IsAnyPopupNow())
			{
				OnCrossClick();
			}
		}

		/// <summary>
		/// Items sit 3.5 units apart starting at x 1.8. The scroll minimum is min(0, ViewWidth -
		/// 0.2 - 3.5n) and the maximum is 0. For example, with a width of 10 and 5 items the
		/// content can scroll 7.7 units left; with 2 items the minimum is 0, so it cannot scroll.
		/// </summary>
		public void InitItems()
		{
			_davidWithBubble.localPosition = new Vector3(-ViewValues.ViewWidthHalf, 0, 0);

			var container = new GameObject("Container").transform;
			container.SetParent(_paper, false);
			container.localPosition = new Vector3(-ViewValues.ViewWidth, 2);

			var content = new GameObject("Content").transform;
			content.SetParent(container, false);

			var originalItem = Resources.Load<OpportunityItem>(GamePrefabPathes.OpportunityItem);
			var opportunities = ContentModel.GetOpportunities();
			for(int i = 0; i < opportunities.Length; i++)
			{
				var instanceItem = Instantiate(originalItem);
				var instanceTransform = instanceItem.transform;
				instanceTransform.SetParent(content);
				instanceTransform.localPosition = new Vector3(1.8f + 3.5f * i, 0);
				instanceItem.Init(opportunities[i], i);
				instanceItem.OnExpand = ItemExpandHandler;
				instanceItem.OnWantDownload = WantDownloadHandler;
			}

			var scroller = container.gameObject.AddComponent<Scroller>();
			scroller.Init(content, Mathf.Min(0, ViewValues.ViewWidth - 0.2f - 3.5f * opportunities.Length), 0);

			// The half-width offset makes the box span from the container origin to ViewWidth on
			// the right, and 3 units high.
			var boxCollider = container.gameObject.AddComponent<BoxCollider2D>();
			boxCollider.size = new Vector2(ViewValues.ViewWidth, 3.0f);
			boxCollider.offset = new Vector2(ViewValues.ViewWidthHalf, 0);
		}

		private void ItemExpandHandler(OpportunityItem item)
		{
			// Keeps at most one item expanded by shrinking the previous one before recording the
			// new one.
			if(_currentItem != null)
			{
				_currentItem.Shrink();
			}

			_currentItem = item;
			ChangeBubbleText(LocalizationModel.GetStringFor(item.Opportunity.About));
		}

		private void ChangeBubbleText(string text)
		{
			// Killing the running tweens stops rapid changes from overlapping. The bubble
			// collapses, the text is swapped while it is hidden, and then it grows back with a
			// sound.
			_bubble.DOKill(false);
			_bubble.DOScale(Vector3.forward, 0.3f).OnComplete(() =>
			{
				_text.text = text;
				_bubble.DOScale(Vector3.one, 0.3f);
				SoundService.PlaySound(SoundService.IP.Lio.Opportunity, SoundService.SoundType.IP);
			});
		}

		private void WantDownloadHandler(OpportunityItem item)
		{
			//check if already installed
			if(MobileApplicationsWrapper.IsAppInstalled(item.Opportunity.BundleId))
			{
				AnalyticsService.Log("OpportunitiesItemGoStore", item.Opportunity.Id, string.Empty);
				ContentService.OpenStoreUrl(item.Opportunity.StoreUrl);
			}
			else
			{
				if(!PopupSystem.Instance.IsAnyPopupNow())
				{
					PopupSystem.Instance.Show(PopupType.ParentalGate, null, (result) =>
					{
						if((bool) result)
						{
							AnalyticsService.Log("OpportunitiesItemParentalGateSuccess", item.Opportunity.Id, string.Empty);
							AnalyticsService.Log("OpportunitiesItemGoStore", item.Opportunity.Id, string.Empty);
							
							ContentService.OpenStoreUrl(item.Opportunity.StoreUrl);
							// The mark is hidden only after a successful gate, not on the
							// already-installed path.
							item.HideMark();
						}
						else
						{
							AnalyticsService.Log("OpportunitiesItemParentalGateFail", item.Opportunity.Id, string.Empty);
						}
					}, true);
				}
			}
		}

		private IEnumerator ShowInCoroutine()
		{
			// Resting positions are saved before the paper and character are moved down, so the
			// tweens can return them there.
			var paperY = _paper.localPosition.y;
			var davidY = _david.localPosition.y;

			_bubble.localScale = Vector3.forward;
			_paper.localPosition += Vector3.down * 7.0f;
			_david.localPosition += Vector3.down * 5.0f;
			_davidHands.gameObject.SetActive(false);

			// The background quad sits at z 2 and fades from BackgroundStart to BackgroundFinish
			// over 0.5 seconds while the cross fades in.
			var background = ViewUtil.CreateQuadWith("Background", Color.white, ViewValues.ViewWidth, ViewValues.ViewHeight, Vector2.one / 2.0f);
			background.transform.SetParent(gameObject.transform, false);
			background.transform.localPosition = Vector3.forward * 2;
			
			_backgroundMeshesFader = background.AddComponent<MeshesFader>();
			_backgroundMeshesFader.FadeFromTo(BackgroundStart, BackgroundFinish, 0.5f, null, true);
			
			_crossMeshesFader.FadeIn(1f, null, true);
			
			yield return new WaitForSeconds(0.5f);
			// The paper first dips 2 units below rest and then springs back with an elastic ease.
			_paper.DOMoveY(paperY - 2, 0.3f).SetEase(Ease.InQuart).OnComplete(() =>
			{
				_paper.DOMoveY(paperY, 0.8f).SetEase(Ease.OutElastic);
			});
			
			yield return new WaitForSeconds(0.8f);
			_davidHands.gameObject.SetActive(true);
			
			_david.DOLocalMoveY(davidY - 3, 0.25f).SetEase(Ease.InQuart).OnComplete(() =>
			{
				_david.DOLocalMoveY(davidY, 0.25f).SetEase(Ease.OutBack).OnComplete(() =>
				{
					_bubble.DOScale(Vector3.one, 0.3f);
					SoundService.PlaySound(SoundService.IP.Lio.Opportunity, SoundService.SoundType.IP);
				});
			});

			// Cleared once the tweens are scheduled, not when they finish, so closing becomes
			// possible while the bubble is still growing.
			_isShowInNow = false;
		}

		private IEnumerator FinishCoroutine()
		{
			// Fades the whole view over 0.3 seconds and calls OnFinish after the same delay.
			var meshesFader = gameObject.AddComponent<MeshesFader>();
			meshesFader.FadeOut(0.3f, null, true);
			
			yield return new WaitForSeconds(0.3f);
			OnFinish();
		}
	}
}
