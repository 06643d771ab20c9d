namespace ePubFix
{
	/// <summary>
	/// One conversion, read from the window by OnFixClick and handed to convert_start.
	/// </summary>
	public class PdfJob
	{
		/// <summary>
		/// The folder that holds the working copy of the PDF and receives the output.
		/// </summary>
		public string usrfolder = "";

		/// <summary>
		/// The PDF's file name without extension.
		/// </summary>
		public string b_filename = "";

		/// <summary>
		/// Title and author; empty means convert_start takes the PDF's own.
		/// </summary>
		public string b_title = "";

		public string b_author = "";

		/// <summary>
		/// The dots per inch of the page images.
		/// </summary>
		public string b_resolution = "";

		/// <summary>
		/// Also build the Kindle edition.
		/// </summary>
		public bool b_kf = false;
	}
}
