/*
 * Keeps an Image or SpriteRenderer showing the sprite for the current language. It registers with
 * MultiLanguageManager under its GameObject name, so the parameterless OnEvent reloads the sprite
 * on every switch.
 */
using Brinofen;
using UnityEngine;
using UnityEngine.UI;

public class ImagerReplaceSprite : MonoBehaviour, IEventHandler
	{
		private string name;

		public void OnEvent()
		{
			Replace();
		}

		public void OnEvent(string type, object data)
		{
		}

		private void Start()
		{
			name = base.gameObject.name;
			MultiLanguageManager.GetInstance().AddEventListener(name, this);
			Replace();
		}

		private void OnDestroy()
		{
			MultiLanguageManager.GetInstance().RemoveEventListener(this);
		}

		public void Replace()
		{
			Sprite sprite = MultiLanguageManager.GetInstance().GetImagerSprite(name);
			// Image takes priority; with neither component, nothing changes.
			if (base.GetComponent<Image>() != null)
			{
				base.GetComponent<Image>().sprite = sprite;
			}
			else if (base.GetComponent<SpriteRenderer>() != null)
			{
				base.GetComponent<SpriteRenderer>().sprite = sprite;
			}
		}
	}
