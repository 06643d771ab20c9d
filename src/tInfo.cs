namespace ePubFix
{
	/// <summary>
	/// One piece of a page's text: its position in PDF points, its text and its style's font id.
	/// </summary>
	public class tInfo
	{
		public string p_left;

		public string p_top;

		public string p_text;

		public string p_fontid;

		public tInfo(string left, string top, string text, string fontid)
		{
			p_left = left;
			p_top = top;
			p_text = text;
			p_fontid = fontid;
		}
	}
}
