/*
 * Passes a pointer click on this object to a replaceable callback, along with the language
 * assigned in the inspector.
 */
using System;
using Velterel.Model;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Velterel.View.ConfirmLanguage
{
    public class LanguageItem : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField]
        private LocalizationLanguage _language;

        /// <summary>
        /// The callback starts as a no-op, so a click before a handler is attached does nothing.
        /// </summary>
        public Action<LocalizationLanguage> OnClicked = language => { };
        
        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            OnClicked(_language);
        }
    }
}
