/*
 * JSON-mappable shape for a list of image entries, each carrying only a name.
 */
using System.Collections.Generic;

public class ImagerMultilingualData
	{
		public List<ImagerContent> list;
	}
