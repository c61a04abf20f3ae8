/*
 * JSON shape that LitJson fills from a language resource: a root object whose list array holds
 * name/content entries.
 */
using System.Collections.Generic;

public class TextMultilingualData
	{
		public List<TextContent> list;
	}
