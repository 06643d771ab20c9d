/*
 * Calls AppHelper's helpers directly: character references, CSS colours, image size for an
 * unreadable and a real file, and the used-page count kept in the current user's registry.
 */
using System;
using System.Drawing;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace ePubFix.Tests
{
	public class ConversionMemberTests
	{
		[Fact]
		public void Text2HexaConversionWritesCharactersAbove127AsReferences()
		{
			// é becomes E9 and € becomes 20AC, the emoji's surrogate pair becomes the single
			// reference 1F600, and ASCII, including < and >, passes unchanged.
			Assert.Equal("a <b> caf&#xE9; &#x20AC;&#x1F600;", AppHelper.Text2HexaConversion("a <b> café €\U0001F600"));
		}

		[Fact]
		public void HexConverterWritesTheColourForCss()
		{
			// 255, 10 and 200 give FF, 0A and C8: each part is two upper-case hex digits.
			Assert.Equal("#FF0AC8", AppHelper.HexConverter(Color.FromArgb(255, 10, 200)));
		}

		[Fact]
		public void ImageSizeIsReadOrLeftAsItWas()
		{
			string path = Path.GetTempFileName();
			try
			{
				int width = 7;
				int height = 9;
				File.WriteAllText(path, "not an image");
				AppHelper.get_image_size(path, ref width, ref height);
				Assert.Equal(7, width);
				Assert.Equal(9, height);

				using (Bitmap image = new Bitmap(30, 20))
				{
					image.Save(path, System.Drawing.Imaging.ImageFormat.Png);
				}
				AppHelper.get_image_size(path, ref width, ref height);
				Assert.Equal(30, width);
				Assert.Equal(20, height);
			}
			finally
			{
				File.Delete(path);
			}
		}

		[Fact]
		public void UsedPagesAddUpInTheSettings()
		{
			// The real registry value is used, so the test compares against whatever was there
			// before.
			int before = UsedPages();
			AppHelper.update_licpage(3, Path.GetTempPath());
			Assert.Equal(before + 3, UsedPages());
		}

		private static int UsedPages()
		{
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(AppHelper.SettingsKey))
			{
				return key == null ? 0 : Convert.ToInt32(key.GetValue(AppHelper.UsedPagesValue, 0));
			}
		}
	}
}
