/*
 * Holds the current language code, its text table and a registry of listeners keyed by GameObject
 * name. Switching parses a JSON resource named after the code into TextMultilingualData, then
 * calls the parameterless OnEvent of every listener. Listeners then pull text through
 * GetTextContent or sprites through GetImagerSprite. The starting choice comes from the
 * PlayerPrefs key Language and falls back to ch.
 */
using LitJson;
using Brinofen;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class MultiLanguageManager : EventMachine<IEventHandler>
	{
		private static MultiLanguageManager instance = new MultiLanguageManager();

		private Dictionary<string, List<IEventHandler>> dicHandler;

		private TextMultilingualData data;

		private List<string> languageType;

		private string currentLanguage;

		private MultiLanguageManager()
		{
			dicHandler = new Dictionary<string, List<IEventHandler>>();
			GetAllLanguageType();
			// An empty stored value means nothing was saved. currentLanguage is still null here,
			// so this first ReadLanguageData always loads.
			string language = PlayerPrefs.GetString("Language");
			if (language == string.Empty)
			{
				SwitchLanguage("ch");
			}
			else
			{
				SwitchLanguage(language);
			}
		}

		public static MultiLanguageManager GetInstance()
		{
			return instance;
		}

		public string GetCurrentLanguageType()
		{
			return currentLanguage;
		}

		public void SequentialSwitching()
		{
			// Moves to the next code and wraps at the end: ch goes to en, and en back to ch. An
			// unknown current code leaves index at 0 and so moves to en.
			int index = 0;
			for (int i = 0; i < languageType.Count; i++)
			{
				if (languageType[i] == currentLanguage)
				{
					index = i;
					break;
				}
			}
			if (index >= languageType.Count - 1)
			{
				index = 0;
			}
			else
			{
				index++;
			}
			SwitchLanguage(languageType[index]);
		}

		public void SwitchLanguage(string type)
		{
			ReadLanguageData(type);
			PlayerPrefs.SetString("Language", type);
		}

		public string GetFileUrl()
		{
			return Application.persistentDataPath + "/assets/";
		}

		public Sprite GetImagerSprite(string type)
		{
			// Loads a prefab at the Resources path Sprite/<language>/<name> and returns its
			// SpriteRenderer's sprite.
			return Resources.Load<GameObject>("Sprite/" + currentLanguage + "/" + type).GetComponent<SpriteRenderer>().sprite;
		}

		public string GetTextContent(string type)
		{
			string result = string.Empty;
			if (data != null)
			{
				// Scans every entry, so the last entry with a matching name wins. No data, or no
				// match, gives an empty string.
				for (int i = 0; i < data.list.Count; i++)
				{
					if (data.list[i].name == type)
					{
						result = data.list[i].content;
					}
				}
			}
			return result;
		}

		private void GetAllLanguageType()
		{
			languageType = new List<string>();
			languageType.Add("ch");
			languageType.Add("en");
		}

		private void ReadLanguageData(string type)
		{
			// A code equal to the current one returns without reloading or notifying.
			if (currentLanguage == type)
			{
				return;
			}
			// Loads the text asset at the Resources root named by the code, such as ch or en.
			string json = Resources.Load(type).ToString();
			data = JsonMapper.ToObject<TextMultilingualData>(json);
			currentLanguage = type;
			DispachAllEvent();
		}

		public string LoadFile(string path)
		{
			StreamReader streamReader = null;
			StringBuilder stringBuilder = new StringBuilder();
			try
			{
				streamReader = new StreamReader(path, Encoding.Default);
				string line;
				// ReadLine strips line breaks, so lines are joined with no separator. An
				// IOException is logged and null is returned.
				while ((line = streamReader.ReadLine()) != null)
				{
					stringBuilder.Append(line);
				}
				streamReader.Close();
				return stringBuilder.ToString();
			}
			catch (IOException ex)
			{
				Debug.LogError("读写错误" + ex);
				return null;
			}
		}

		public void AddEventListener(string type, IEventHandler listher)
		{
			// One list per name. The same handler can be added more than once and is then notified
			// once per entry.
			if (!dicHandler.ContainsKey(type))
			{
				dicHandler.Add(type, new List<IEventHandler>());
			}
			dicHandler[type].Add(listher);
		}

		public void ClearEventListener()
		{
			if (dicHandler != null)
			{
				dicHandler.Clear();
			}
		}

		private void DispachAllEvent()
		{
			// The keys are copied first, so the dictionary's key collection isn't enumerated while
			// handlers run.
			List<string> list = new List<string>(dicHandler.Keys);
			for (int i = 0; i < list.Count; i++)
			{
				for (int j = 0; j < dicHandler[list[i]].Count; j++)
				{
					dicHandler[list[i]][j].OnEvent();
				}
			}
		}

		public void DispachEvent(string type, object data)
		{
			// Unlike DispachAllEvent, calls the two-argument OnEvent, and only for handlers
			// registered under type.
			if (!dicHandler.ContainsKey(type))
			{
				Debug.Log("Did not add any IEventHandler of " + type + " in EventManager!");
				return;
			}
			List<IEventHandler> list = dicHandler[type];
			for (int i = 0; i < list.Count; i++)
			{
				list[i].OnEvent(type, data);
			}
		}

		public void RemoveEventListener(string type)
		{
			if (dicHandler.ContainsKey(type))
			{
				dicHandler.Remove(type);
			}
		}

		public void RemoveEventListener(IEventHandler listener)
		{
			// Removes one occurrence of listener from every name's list; lists left empty stay in
			// the dictionary.
			foreach (KeyValuePair<string, List<IEventHandler>> item in dicHandler)
			{
				if (item.Value.Contains(listener))
				{
					item.Value.Remove(listener);
				}
			}
		}
	}
