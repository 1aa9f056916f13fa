/*
 * List entry for an Opportunity. Init sets the name and the new and update marks, hides the
 * download button, wires both touch dispatchers and starts loading the icon. A tap on a collapsed
 * item reports OnExpand, shows the download button and bumps the item. The owner calls Shrink to
 * collapse it, and a tap on the download button reports OnWantDownload.
 */
using System;
using System.Collections;
using Velterel.Model;
using Velterel.View.Components;
using Velterel.View.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Velterel.View.OpportunityItems
{
	public class OpportunityItem : MonoBehaviour
	{
		[SerializeField] private TextMeshPro _textName;
		[SerializeField] private Image _icon;
		[SerializeField] private GameObject _markNew;
		[SerializeField] private GameObject _markUpdate;
		[SerializeField] private TouchDispatcher _touchDispatcher;
		[SerializeField] private TouchDispatcher _downloadTouchDispatcher;

		public Action<OpportunityItem> OnExpand = item => { };
		public Action<OpportunityItem> OnWantDownload = item => { };

		private bool _isExpanded;

		public Opportunity Opportunity { get; private set; }

		public void Init(Opportunity opportunity, int index)
		{
			Opportunity = opportunity;
			name = "Opportunity" + index;

			_textName.text = opportunity.Name;
			_markNew.SetActive(opportunity.ShowNew);
			_markUpdate.SetActive(opportunity.NumUpdates > 0);
			_downloadTouchDispatcher.gameObject.SetActive(false);

			_touchDispatcher.OnTouchUp = data => Expand();
			_downloadTouchDispatcher.OnTouchUp = data => OnWantDownload(this);

			StartCoroutine(LoadIconCoroutine());
		}

		public void Shrink()
		{
			_isExpanded = false;
			_downloadTouchDispatcher.gameObject.SetActive(false);
		}

		public void HideMark()
		{
			_markNew.SetActive(false);
			_markUpdate.SetActive(false);
		}

		private void Expand()
		{
			if (!_isExpanded)
			{
				// OnExpand runs before the flag is set, so if the owner shrinks every item from
				// that callback, this one still ends up expanded.
				OnExpand(this);
				_isExpanded = true;
				_downloadTouchDispatcher.gameObject.SetActive(true);
				transform.DoBump();
			}
		}

		private IEnumerator LoadIconCoroutine()
		{
			// An icon in persistent data is used before the one in streaming assets.
			var path = Application.persistentDataPath + "/Opportunities/" + Opportunity.Id + ".png";
			if (!System.IO.File.Exists(path))
			{
				path = Application.streamingAssetsPath + "/Opportunities/" + Opportunity.Id + ".png";
			}

			WWW www = new WWW("file://" + path);
			yield return www;

			var texture = www.texture;
			// The texture is read before Dispose, and the sprite is built from it afterwards,
			// centred on the middle of the image.
			www.Dispose();
			_icon.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
		}
	}
}
