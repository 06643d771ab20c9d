using System;
using System.Drawing;
using System.Text;
using Microsoft.Win32;

namespace ePubFix
{
	public static class AppHelper
	{
		/// <summary>
		/// The number of pages the licence grants. No licence key is made here, so nothing sets it.
		/// </summary>
		public static int lic_totalpage = 0;

		/// <summary>
		/// Where the program keeps its settings, among them the pages used so far.
		/// </summary>
		public const string SettingsKey = @"Software\ePubFix";

		public const string UsedPagesValue = "licpage";

		/// <summary>
		/// The colour as "#RRGGBB", for CSS.
		/// </summary>
		public static string HexConverter(Color color)
		{
			return "#" + color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2");
		}

		/// <summary>
		/// Writes every character above 127 as a hexadecimal character reference, such as
		/// "&amp;#xE9;"; a surrogate pair is one character.
		/// </summary>
		public static string Text2HexaConversion(string text)
		{
			StringBuilder converted = new StringBuilder();
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] <= 127)
				{
					converted.Append(text[i]);
					continue;
				}
				int code = text[i];
				if (char.IsSurrogatePair(text, i))
				{
					code = char.ConvertToUtf32(text[i], text[i + 1]);
					i++;
				}
				converted.Append("&#x").Append(code.ToString("X")).Append(';');
			}
			return converted.ToString();
		}

		/// <summary>
		/// The image's size in pixels. Where the file can't be read as an image, width and height
		/// stay as they were.
		/// </summary>
		public static void get_image_size(string path, ref int width, ref int height)
		{
			try
			{
				using (Image image = Image.FromFile(path))
				{
					width = image.Width;
					height = image.Height;
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Adds a run's pages to the total used so far, which is kept with the program's settings
		/// so that it survives a restart.
		/// </summary>
		public static void update_licpage(int pages, string folder)
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(SettingsKey))
			{
				int used = Convert.ToInt32(key.GetValue(UsedPagesValue, 0));
				key.SetValue(UsedPagesValue, used + pages);
			}
		}
	}
}
