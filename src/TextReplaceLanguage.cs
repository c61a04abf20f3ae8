/*
 * Fills a UI Text with the current language's string for its GameObject name. It does this on
 * Start and again whenever MultiLanguageManager switches language and calls the parameterless
 * OnEvent.
 */
using Brinofen;
using UnityEngine;
using UnityEngine.UI;

public class TextReplaceLanguage : MonoBehaviour, IEventHandler
	{
		private string name;

		private Text text;

		private void Start()
		{
			MultiLanguageManager.GetInstance().AddEventListener(base.gameObject.name, this);
			name = base.gameObject.name;
			text = GetComponent<Text>();
			Replace();
		}

		private void OnDestroy()
		{
			MultiLanguageManager.GetInstance().RemoveEventListener(this);
		}

		public void OnEvent()
		{
			Replace();
		}

		public void OnEvent(string type, object data)
		{
		}

		/// <summary>
		/// Needs a Text component on the same GameObject, since text is read in Start. A name with
		/// no entry gives empty text.
		/// </summary>
		public void Replace()
		{
			text.text = MultiLanguageManager.GetInstance().GetTextContent(name);
		}
	}
