/// <summary>
/// Holds the notice and festival announcements' titles, contents and dates as static strings shared
/// process-wide, each empty until assigned.
/// </summary>
public class AnnoucementContent
{
	public static string strNoticetitle = string.Empty;
	public static string strNoticeContent = string.Empty;
	public static string strNoticeDate = string.Empty;

	public static string strFestivaltitle = string.Empty;
	public static string strFestivaContent = string.Empty;
	public static string  strFestivalDate  = string.Empty;
}
