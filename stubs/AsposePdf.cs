// Stand-in for Aspose.Pdf, a paid library that is not to be had here. It has only the members
// that convert_start calls, and reads the PDF with PdfPig. What it cannot do:
// - Save writes the pages as PdfPig copies them: a changed CropBox and blanked text stay unwritten.
// - JpegDevice does not render: it writes a plain white JPEG of the page's size.
// - License always refuses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Tokens;
using Aspose.Pdf.InteractiveFeatures.Annotations;
using Aspose.Pdf.Text;

namespace Aspose.Pdf
{
	public class License
	{
		public void SetLicense(string licenseName)
		{
			throw new InvalidOperationException("The Aspose.Pdf stand-in refuses every licence: " + licenseName);
		}
	}

	/// <summary>
	/// A rectangle in PDF points, made from its lower-left and upper-right corners.
	/// </summary>
	public class Rectangle
	{
		public Rectangle(double llx, double lly, double urx, double ury)
		{
			LLX = llx;
			LLY = lly;
			Width = urx - llx;
			Height = ury - lly;
		}

		internal Rectangle(PdfRectangle box) : this(box.Left, box.Bottom, box.Right, box.Top)
		{
		}

		public double LLX { get; private set; }

		public double LLY { get; private set; }

		public double Width { get; private set; }

		public double Height { get; private set; }
	}

	public class DocumentInfo
	{
		public string Title { get; internal set; }

		public string Author { get; internal set; }
	}

	public class Document
	{
		private readonly PdfDocument pdf;

		public Document(string filename)
		{
			pdf = PdfDocument.Open(File.ReadAllBytes(filename));
			Info = new DocumentInfo { Title = pdf.Information.Title, Author = pdf.Information.Author };
			Pages = new PageCollection(pdf.GetPages().Select(p => new Page(pdf, p)).ToList());
		}

		public PageCollection Pages { get; private set; }

		public DocumentInfo Info { get; private set; }

		public void Save(string outputFileName)
		{
			using (var builder = new UglyToad.PdfPig.Writer.PdfDocumentBuilder())
			{
				for (int i = 1; i <= pdf.NumberOfPages; i++)
				{
					builder.AddPage(pdf, i);
				}
				File.WriteAllBytes(outputFileName, builder.Build());
			}
		}
	}

	/// <summary>
	/// A list numbered from 1, as pages and annotations are.
	/// </summary>
	public class NumberedCollection<T>
	{
		internal readonly List<T> Items;

		internal NumberedCollection(List<T> items)
		{
			Items = items;
		}

		public int Count
		{
			get { return Items.Count; }
		}

		public T this[int index]
		{
			get { return Items[index - 1]; }
		}
	}

	public class PageCollection : NumberedCollection<Page>
	{
		internal PageCollection(List<Page> pages) : base(pages)
		{
		}
	}

	public class Page
	{
		private readonly PdfDocument pdf;
		private AnnotationCollection annotations;

		internal Page(PdfDocument pdf, UglyToad.PdfPig.Content.Page page)
		{
			this.pdf = pdf;
			PdfPage = page;
			Rect = new Rectangle(page.MediaBox.Bounds);
			CropBox = new Rectangle(page.CropBox.Bounds);
		}

		internal UglyToad.PdfPig.Content.Page PdfPage { get; private set; }

		public Rectangle Rect { get; private set; }

		public Rectangle CropBox { get; set; }

		public AnnotationCollection Annotations
		{
			get
			{
				if (annotations == null)
				{
					// Only file-attachment annotations that carry an FS entry are listed, so
					// numbers and Count can differ from Aspose, whose collection holds every
					// annotation on the page.
					annotations = new AnnotationCollection(ReadAttachments());
				}
				return annotations;
			}
		}

		public void Accept(TextFragmentAbsorber absorber)
		{
			absorber.Visit(this);
		}

		private List<FileAttachmentAnnotation> ReadAttachments()
		{
			var scanner = pdf.Structure.TokenScanner;
			var found = new List<FileAttachmentAnnotation>();
			foreach (var annotation in PdfPage.GetAnnotations())
			{
				if (annotation.Type != UglyToad.PdfPig.Annotations.AnnotationType.FileAttachment
					|| !annotation.AnnotationDictionary.TryGet(NameToken.Create("FS"), scanner, out DictionaryToken spec))
				{
					continue;
				}
				var file = new FileSpecification();
				if (spec.TryGet(NameToken.F, scanner, out StringToken name))
				{
					file.Name = name.Data;
				}
				if (spec.TryGet(NameToken.Create("EF"), scanner, out DictionaryToken embedded)
					&& embedded.TryGet(NameToken.F, scanner, out StreamToken stream))
				{
					file.Contents = new MemoryStream(stream.Decode(pdf.Structure.FilterProvider, scanner).ToArray());
				}
				found.Add(new FileAttachmentAnnotation(file, new Rectangle(annotation.Rectangle), annotation.Content));
			}
			return found;
		}
	}

	public class FileSpecification
	{
		public string Name { get; internal set; } = "";

		public Stream Contents { get; internal set; } = new MemoryStream();
	}
}

namespace Aspose.Pdf.InteractiveFeatures.Annotations
{
	public class FileAttachmentAnnotation
	{
		internal FileAttachmentAnnotation(FileSpecification file, Rectangle rect, string contents)
		{
			File = file;
			Rect = rect;
			Contents = contents ?? "";
		}

		public FileSpecification File { get; private set; }

		public Rectangle Rect { get; private set; }

		public string Contents { get; private set; }
	}

	public class AnnotationCollection : NumberedCollection<FileAttachmentAnnotation>
	{
		internal AnnotationCollection(List<FileAttachmentAnnotation> items) : base(items)
		{
		}

		/// <summary>
		/// Removes the annotation; the ones after it move up a number.
		/// </summary>
		public void Delete(int index)
		{
			// This removes the entry from this list alone, and Save never reads the list, whereas
			// Aspose removes the annotation from the page it saves.
			Items.RemoveAt(index - 1);
		}
	}
}

namespace Aspose.Pdf.Text.TextOptions
{
	public class TextSearchOptions
	{
		public TextSearchOptions(bool isRegularExpressionUsed)
		{
			IsRegularExpressionUsed = isRegularExpressionUsed;
		}

		public bool IsRegularExpressionUsed { get; private set; }
	}
}

namespace Aspose.Pdf.Text
{
	/// <summary>
	/// Collects a page's words as PdfPig reads them: all of them, or those that match a phrase.
	/// </summary>
	public class TextFragmentAbsorber
	{
		private readonly string phrase;

		public TextFragmentAbsorber()
		{
		}

		public TextFragmentAbsorber(string phrase)
		{
			this.phrase = phrase;
		}

		public TextOptions.TextSearchOptions TextSearchOptions { get; set; }

		public TextFragmentCollection TextFragments { get; } = new TextFragmentCollection();

		internal void Visit(Page page)
		{
			string pattern = null;
			if (phrase != null)
			{
				pattern = TextSearchOptions != null && TextSearchOptions.IsRegularExpressionUsed ? phrase : Regex.Escape(phrase);
			}
			foreach (var word in page.PdfPage.GetWords())
			{
				// A phrase is matched word by word, so one that spans a space never matches and a
				// hit gives the whole word; Aspose searches the page's text and gives just the
				// matched part.
				if (word.Letters.Count > 0 && (pattern == null || Regex.IsMatch(word.Text, pattern)))
				{
					TextFragments.Add(new TextFragment(word));
				}
			}
		}
	}

	public class TextFragmentCollection : IEnumerable
	{
		private readonly List<TextFragment> fragments = new List<TextFragment>();

		internal void Add(TextFragment fragment)
		{
			fragments.Add(fragment);
		}

		public IEnumerator GetEnumerator()
		{
			return fragments.GetEnumerator();
		}
	}

	public class Position
	{
		internal Position(double xIndent, double yIndent)
		{
			XIndent = xIndent;
			YIndent = yIndent;
		}

		public double XIndent { get; private set; }

		public double YIndent { get; private set; }
	}

	public class Font
	{
		public string FontName { get; internal set; }
	}

	public class TextState
	{
		public Font Font { get; internal set; }

		public float FontSize { get; internal set; }

		public System.Drawing.Color ForegroundColor { get; internal set; }
	}

	public class TextFragment
	{
		internal TextFragment(UglyToad.PdfPig.Content.Word word)
		{
			var first = word.Letters[0];
			var rgb = first.Color.ToRGBValues();
			Text = word.Text;
			BaselinePosition = new Position(first.StartBaseLine.X, first.StartBaseLine.Y);
			Rectangle = new Rectangle(word.BoundingBox);
			TextState = new TextState
			{
				Font = new Font { FontName = first.FontName },
				FontSize = (float)first.PointSize,
				ForegroundColor = System.Drawing.Color.FromArgb(ToByte(rgb.r), ToByte(rgb.g), ToByte(rgb.b)),
			};
		}

		/// <summary>
		/// Setting the text changes the fragment in memory only.
		/// </summary>
		public string Text { get; set; }

		public Position BaselinePosition { get; private set; }

		public Rectangle Rectangle { get; private set; }

		public TextState TextState { get; private set; }

		private static int ToByte(double component)
		{
			return (int)Math.Round(component * 255);
		}
	}
}

namespace Aspose.Pdf.Devices
{
	public class Resolution
	{
		public Resolution(int value)
		{
			X = value;
		}

		internal int X { get; private set; }
	}

	/// <summary>
	/// Writes a page as a JPEG at the resolution given. No renderer is here: the picture is a plain
	/// white page of the crop box's size.
	/// </summary>
	public class JpegDevice
	{
		private readonly Resolution resolution;
		private readonly int quality;

		public JpegDevice(Resolution resolution, int quality)
		{
			this.resolution = resolution;
			this.quality = quality;
		}

		public void Process(Page page, Stream output)
		{
			int width = Math.Max(1, (int)Math.Round(page.CropBox.Width * resolution.X / 72));
			int height = Math.Max(1, (int)Math.Round(page.CropBox.Height * resolution.X / 72));
			using (var bitmap = new System.Drawing.Bitmap(width, height))
			{
				using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
				{
					graphics.Clear(System.Drawing.Color.White);
				}
				var codec = ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid);
				var parameters = new EncoderParameters(1);
				parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)quality);
				bitmap.Save(output, codec, parameters);
			}
		}
	}
}
