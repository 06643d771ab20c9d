/*
 * Drives MForm's read-aloud steps through reflection: read_aloud_html speaks page 3's text with
 * the named voice into the audio folder, and after convert_mp3 that folder must hold only
 * page3.mp3. The page's SMIL file is then checked for one timed clip per word.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace ePubFix.Tests
{
	public class ReadAloudTests
	{
		[Fact]
		public void APageIsSpokenIntoAnMp3WithOneParPerWord()
		{
			string root = Path.Combine(Path.GetTempPath(), "epubfix-voice-" + Guid.NewGuid().ToString("N"));
			string audio = Directory.CreateDirectory(Path.Combine(root, "audio")).FullName;
			string pages = Directory.CreateDirectory(Path.Combine(root, "pages")).FullName;
			try
			{
				using (MForm form = Window.Open())
				{
					Window.Call(form, "read_aloud_html", "Read this page aloud", audio, pages, "3", "English_(America)");
					Window.Call(form, "convert_mp3", audio);
				}

				Assert.Equal(new[] { "page3.mp3" }, Directory.GetFiles(audio).Select(Path.GetFileName));
				XNamespace smil = "http://www.w3.org/ns/SMIL";
				var pars = XDocument.Load(Path.Combine(pages, "page3.smil")).Descendants(smil + "par").ToList();
				// Four pars, one for each word of "Read this page aloud".
				Assert.Equal(4, pars.Count);
				Assert.All(pars, par => Assert.Equal("../audio/page3.mp3", par.Element(smil + "audio").Attribute("src").Value));
				double[] begins = pars.Select(par => Seconds(par.Element(smil + "audio").Attribute("clipBegin").Value)).ToArray();
				// Each clip must begin after the one before it and end exactly where the next
				// begins, so the clips follow one another with no gaps.
				for (int i = 1; i < begins.Length; i++)
				{
					Assert.True(begins[i] > begins[i - 1]);
					Assert.Equal(begins[i], Seconds(pars[i - 1].Element(smil + "audio").Attribute("clipEnd").Value));
				}
			}
			finally
			{
				Directory.Delete(root, true);
			}
		}

		/// <summary>
		/// Clock values are seconds with an s suffix, such as 1.25s, parsed the same way in every
		/// culture.
		/// </summary>
		private static double Seconds(string clock)
		{
			return double.Parse(clock.TrimEnd('s'), CultureInfo.InvariantCulture);
		}
	}
}
