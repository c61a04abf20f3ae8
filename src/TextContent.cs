/// <summary>
/// One text entry: name matches a GameObject name, and content is the string shown for it.
/// </summary>
public class TextContent
	{
		public string name;

		public string content;
	}
