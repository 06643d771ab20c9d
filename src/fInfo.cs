namespace ePubFix
{
	/// <summary>
	/// One text style found in the PDF, and the font id its CSS rule is written under.
	/// </summary>
	public class fInfo
	{
		public string f_fontsize;

		public string f_fontfamily;

		public string f_color;

		public string f_fontid;

		public fInfo(string size, string family, string color, string id)
		{
			f_fontsize = size;
			f_fontfamily = family;
			f_color = color;
			f_fontid = id;
		}
	}
}
