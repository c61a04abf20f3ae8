/// <summary>
/// One image entry, identified only by its name.
/// </summary>
public class ImagerContent
	{
		public string name;
	}
