/*
 * Turns one PdfJob's PDF into a packaged book folder and reports failures through the
 * conversionLog field instead of throwing. Pages are optionally cropped and their text fragments
 * recorded with position, font, size and color. That text and all annotations are then removed
 * before the page JPEGs are rendered, so page images carry no live text, while the cover, rendered
 * earlier, still does. External tools extract and convert fonts, and the recorded fragments become
 * CSS classes, positioned HTML spans and per-page position files. With b_kf set, a parallel set at
 * a fixed 96 dpi is built and packed separately.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Collections;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Drawing.Imaging;
using System.Net.Security;
using System.Linq;
using System.Speech.Synthesis;
using System.Speech.AudioFormat;
using ComponentFactory.Krypton.Toolkit;
using System.Drawing.Drawing2D;
using Bootstrap;


namespace ePubFix
{
    public partial class MForm : ComponentFactory.Krypton.Toolkit.KryptonForm
    {
        #region UserFunction
        /// <summary>
        /// Runs the whole conversion for one job on the calling thread. Every error is caught, and
        /// its message is appended to conversionLog instead of being thrown, so callers check
        /// conversionLog afterwards. It is reset to empty at the start.
        /// </summary>
        public void convert_start(PdfJob cPDF)
        {
            conversionLog = "";

            try
            {
                // Runs before the first Aspose.Pdf.Document is opened below; any exception it
                // throws ends the conversion through the outer catch.
                aspose_license_update();

                // currentFilePath is a field naming the job's PDF inside usrfolder. It is
                // overwritten in place when margins are applied, passed to the font extraction
                // tool later, and deleted once every page has been written.
                currentFilePath = cPDF.usrfolder + ResourceTable.ReadString(2424) + cPDF.b_filename + ResourceTable.ReadString(2362);

                Aspose.Pdf.Document docPdf = new Aspose.Pdf.Document(currentFilePath);

                // Cropping sets a new CropBox on each page from the four margin values in points,
                // measured from the page Rect. Example: a 612 x 792 page with left and right 36
                // and top and bottom 54 gets width 540, height 684 and the box (36, 54, 576, 738).
                // The crop box matters later because fragment positions are computed relative to
                // it.
                if (UseMarginsCheckBox.Checked)
                {
                    double custom_left = Convert.ToDouble(LeftMarginUpDown.Value);
                    double custom_right = Convert.ToDouble(RightMarginUpDown.Value);
                    double custom_top = Convert.ToDouble(TopMarginUpDown.Value);
                    double custom_bottom = Convert.ToDouble(BottomMarginUpDown.Value);

                    for (int i = 1; i <= docPdf.Pages.Count; i++)
                    {
                        double e_width = docPdf.Pages[i].Rect.Width - (custom_right + custom_left);
                        double e_height = docPdf.Pages[i].Rect.Height - (custom_bottom + custom_top);
                        Aspose.Pdf.Rectangle cropBox = new Aspose.Pdf.Rectangle(custom_left, custom_bottom, custom_left + e_width, custom_bottom + e_height);
                        docPdf.Pages[i].CropBox = cropBox;
                    }

                    // The cropped document is saved over the source PDF and opened again, so every
                    // later step, including the external tool that reads currentFilePath, works
                    // from the cropped file.
                    docPdf.Save(currentFilePath);
                    docPdf = new Aspose.Pdf.Document(currentFilePath);
                }

                string doc_title = "";
                string doc_author = "";

                // A non-empty title or author from the job wins; an empty one falls back to the
                // PDF's own Info metadata.
                if (cPDF.b_title != "")
                {
                    doc_title = cPDF.b_title;
                }
                else
                {
                    doc_title = docPdf.Info.Title;
                }
                if (cPDF.b_author != "")
                {
                    doc_author = cPDF.b_author;
                }
                else
                {
                    doc_author = docPdf.Info.Author;
                }
                // SecurityElement.Escape replaces the XML special characters (<, >, &, quote,
                // apostrophe) with entities, because both values are pasted into XML and HTML
                // templates below with no further escaping.
                doc_title = System.Security.SecurityElement.Escape(doc_title);
                doc_author = System.Security.SecurityElement.Escape(doc_author);


                // target_resolution drives rendering and every point-to-pixel conversion below,
                // which multiply by target_resolution / 72 because PDF user space has 72 units per
                // inch. At 150 dpi a 100-point offset becomes 100 * 150 / 72 = 208 pixels in the
                // integer paths.
                int target_resolution = Convert.ToInt32(cPDF.b_resolution);

                // The cover JPEG is rendered from page 1 at JPEG quality 100, and only when no
                // file exists at this path yet, so a cover already placed there is kept. It is
                // rendered before any text is removed, so unlike the page images it still shows
                // the page's text.
                if (!File.Exists(cPDF.usrfolder + ResourceTable.ReadString(2484)))
                {
                    using (System.IO.FileStream oImageStream = new System.IO.FileStream(cPDF.usrfolder + ResourceTable.ReadString(2484), System.IO.FileMode.Create))
                    {
                        Aspose.Pdf.Devices.Resolution resolution = new Aspose.Pdf.Devices.Resolution(target_resolution);
                        Aspose.Pdf.Devices.JpegDevice target_device = new Aspose.Pdf.Devices.JpegDevice(resolution, 100);

                        target_device.Process(docPdf.Pages[1], oImageStream);
                        oImageStream.Close();
                    }
                }
                // The b_kf cover is rendered the same way, but at a fixed 96 dpi, to its own file,
                // and again only if that file is missing.
                if (cPDF.b_kf)
                {
                    if (!File.Exists(cPDF.usrfolder + ResourceTable.ReadString(2505)))
                    {
                        using (System.IO.FileStream oImageStream = new System.IO.FileStream(cPDF.usrfolder + ResourceTable.ReadString(2505), System.IO.FileMode.Create))
                        {
                            Aspose.Pdf.Devices.Resolution resolution = new Aspose.Pdf.Devices.Resolution(96);
                            Aspose.Pdf.Devices.JpegDevice target_device = new Aspose.Pdf.Devices.JpegDevice(resolution, 100);

                            target_device.Process(docPdf.Pages[1], oImageStream);
                            oImageStream.Close();
                        }
                    }
                }

                // fontInfo holds one fInfo per distinct combination of color, family and size.
                // textInfo holds one ArrayList of tInfo per page, at index page number minus one.
                // fontidnum is incremented before each use, so the first style id ends in 2, the
                // next in 3, and so on.
                int fontidnum = 1;
                ArrayList fontInfo = new ArrayList();
                ArrayList textInfo = new ArrayList();

                // probar_update is called with a label and position 0 to start a phase. Inside the
                // loop the label is empty and only the position advances, from 1 to the page
                // count.
                probar_update(ResourceTable.ReadString(2532), docPdf.Pages.Count, 0);
                
                int j = 1;
                while (j < docPdf.Pages.Count + 1)
                {
                    probar_update("", docPdf.Pages.Count, j);

                    ArrayList pTInfo = new ArrayList();
                    Aspose.Pdf.Text.TextFragmentAbsorber textFragmentAbsorber;

                    // In flatten mode the absorber is given a search phrase with
                    // TextSearchOptions(true), which makes Aspose treat the phrase as a regular
                    // expression, so only matching fragments are recorded. Otherwise every
                    // fragment on the page is absorbed.
                    if (flattenCheck.Checked)
                    {
                        textFragmentAbsorber = new Aspose.Pdf.Text.TextFragmentAbsorber(ResourceTable.ReadString(2563));
                        Aspose.Pdf.Text.TextOptions.TextSearchOptions txt_option = new Aspose.Pdf.Text.TextOptions.TextSearchOptions(true);
                        textFragmentAbsorber.TextSearchOptions = txt_option;
                    }
                    else
                    {
                        textFragmentAbsorber = new Aspose.Pdf.Text.TextFragmentAbsorber();
                    }

                    // If the chosen absorber throws, the page is absorbed again with a plain
                    // absorber that collects all text. A second failure is not caught here and
                    // ends the whole conversion through the outer catch.
                    try
                    {
                        docPdf.Pages[j].Accept(textFragmentAbsorber);
                    }
                    catch
                    {
                        textFragmentAbsorber = new Aspose.Pdf.Text.TextFragmentAbsorber();
                        docPdf.Pages[j].Accept(textFragmentAbsorber);
                    }

                    Aspose.Pdf.Text.TextFragmentCollection new_textFragments = textFragmentAbsorber.TextFragments;
                    foreach (Aspose.Pdf.Text.TextFragment new_textFragment in new_textFragments)
                    {
                        string new_text = "";
                        string new_left = "";
                        string new_top = "";
                        string new_font_family = "";
                        string new_font_size = "";
                        string new_color = "";

                        new_text = new_textFragment.Text;
                        // Positions are stored in points, as strings. Left is the baseline X minus
                        // the crop box's left edge. Top turns PDF's bottom-up Y into the distance
                        // of the fragment's top edge below the crop box's top edge. Example: crop
                        // height 684, crop bottom 54, baseline Y 700 and fragment height 12 give
                        // 684 - 700 - 12 = -28, plus 54 = 26 points below the top edge at 738.
                        new_left = (new_textFragment.BaselinePosition.XIndent - docPdf.Pages[j].CropBox.LLX).ToString();
                        double new_top_value = docPdf.Pages[j].CropBox.Height - new_textFragment.BaselinePosition.YIndent - new_textFragment.Rectangle.Height;
                        new_top = (new_top_value + (docPdf.Pages[j].CropBox.LLY)).ToString();

                        new_font_family = new_textFragment.TextState.Font.FontName;

                        new_font_size = new_textFragment.TextState.FontSize.ToString();
                        // The color is kept as the text AppHelper.HexConverter returns, and is
                        // later written into the CSS class for this style.
                        new_color = AppHelper.HexConverter(new_textFragment.TextState.ForegroundColor);

                        // A linear search over fontInfo looks for an existing style with the same
                        // color, family and size. All three are compared as strings, so sizes that
                        // print differently count as different styles. A match reuses its id;
                        // otherwise a new fInfo is added under the next number.
                        bool new_font_listed = false;
                        string new_fontid = "";
                        for (int i = 0; i < fontInfo.Count; i++)
                        {
                            fInfo new_curfont_info = (fInfo)fontInfo[i];
                            if (new_curfont_info.f_color == new_color && new_curfont_info.f_fontfamily == new_font_family && new_curfont_info.f_fontsize == new_font_size)
                            {
                                new_fontid = new_curfont_info.f_fontid;
                                new_font_listed = true;
                                break;
                            }
                        }
                        if (!new_font_listed)
                        {
                            fontidnum = fontidnum + 1;
                            fInfo new_font_info = new fInfo(new_font_size, new_font_family, new_color, ResourceTable.ReadString(2608) + fontidnum.ToString());
                            fontInfo.Add(new_font_info);
                            new_fontid = ResourceTable.ReadString(2608) + fontidnum.ToString();
                        }

                        // Fragments are kept in absorber order, and that order becomes the span
                        // and position numbering on the page, starting at 1.
                        tInfo new_cur_text_info = new tInfo(new_left, new_top, new_text, new_fontid);
                        pTInfo.Add(new_cur_text_info);

                        // Outside flatten mode, each recorded fragment's text is blanked in the
                        // document itself, which removes it from the page images rendered later. A
                        // fragment that rejects the change is skipped silently and still appears
                        // in its image.
                        if (!flattenCheck.Checked)
                        {
                            try
                            {
                                new_textFragment.Text = "";
                            }
                            catch
                            {
                            }
                        }

                    }

                    // In flatten mode only the matched fragments were recorded, but here a fresh
                    // plain absorber blanks every fragment on the page. All text is therefore
                    // removed from the images, including fragments that were never recorded.
                    if (flattenCheck.Checked)
                    {
                        Aspose.Pdf.Text.TextFragmentAbsorber delete_textFragmentAbsorber = new Aspose.Pdf.Text.TextFragmentAbsorber();
                        docPdf.Pages[j].Accept(delete_textFragmentAbsorber);

                        Aspose.Pdf.Text.TextFragmentCollection delete_textFragments = delete_textFragmentAbsorber.TextFragments;
                        foreach (Aspose.Pdf.Text.TextFragment delete_textFragment in delete_textFragments)
                        {
                            try
                            {
                                delete_textFragment.Text = "";
                            }
                            catch
                            {

                            }
                        }
                    }

                    // Added once per page, even when empty, so textInfo[p - 1] always lines up
                    // with page p in the writing loop.
                    textInfo.Add(pTInfo);

                    j++;
                }

                //Create Folders
                string txtfilename = cPDF.b_filename;

                // The working folder sits beside the PDF in usrfolder and is named after
                // b_filename. The b_kf folder is the same path plus a ResourceTable suffix.
                string new_txt_folder = cPDF.usrfolder + ResourceTable.ReadString(2424) + txtfilename;
                string new_txt_kf_folder = cPDF.usrfolder + ResourceTable.ReadString(2424) + txtfilename + ResourceTable.ReadString(2615);

                string new_kf_images_folder = "";
                string new_kf_content_folder = "";
                string new_kf_pages_folder = "";

                // The b_kf folder and its images, content and pages subfolders are created only if
                // missing. Files from an earlier run there are kept, and are overwritten only
                // where names clash.
                if (cPDF.b_kf)
                {
                    if (!Directory.Exists(new_txt_kf_folder))
                    {
                        Directory.CreateDirectory(new_txt_kf_folder);
                    }

                    new_kf_images_folder = new_txt_kf_folder + ResourceTable.ReadString(2622);
                    new_kf_content_folder = new_txt_kf_folder + ResourceTable.ReadString(2635);
                    new_kf_pages_folder = new_txt_kf_folder + ResourceTable.ReadString(2644);

                    if (!Directory.Exists(new_kf_images_folder))
                    {
                        Directory.CreateDirectory(new_kf_images_folder);
                    }

                    if (!Directory.Exists(new_kf_content_folder))
                    {
                        Directory.CreateDirectory(new_kf_content_folder);
                    }

                    if (!Directory.Exists(new_kf_pages_folder))
                    {
                        Directory.CreateDirectory(new_kf_pages_folder);
                    }

                }

                // The main working folder, by contrast, is deleted with its contents and
                // recreated, so nothing from an earlier run under the same file name reaches the
                // package.
                if (Directory.Exists(new_txt_folder))
                {
                    Directory.Delete(new_txt_folder, true);
                    Directory.CreateDirectory(new_txt_folder);
                }
                else
                {
                    Directory.CreateDirectory(new_txt_folder);
                }

                // Two top-level subfolders are created, then three more inside the second one,
                // which becomes new_txt_folder_src_path; the pages, images and content paths all
                // hang off it.
                if (!Directory.Exists(new_txt_folder + ResourceTable.ReadString(2655)))
                {
                    Directory.CreateDirectory(new_txt_folder + ResourceTable.ReadString(2655));
                }
                if (!Directory.Exists(new_txt_folder + ResourceTable.ReadString(2674)))
                {
                    Directory.CreateDirectory(new_txt_folder + ResourceTable.ReadString(2674));
                }

                string new_txt_folder_src_path = new_txt_folder + ResourceTable.ReadString(2674);

                if (!Directory.Exists(new_txt_folder_src_path + ResourceTable.ReadString(2644)))
                {
                    Directory.CreateDirectory(new_txt_folder_src_path + ResourceTable.ReadString(2644));
                }
                if (!Directory.Exists(new_txt_folder_src_path + ResourceTable.ReadString(2687)))
                {
                    Directory.CreateDirectory(new_txt_folder_src_path + ResourceTable.ReadString(2687));
                }
                if (!Directory.Exists(new_txt_folder_src_path + ResourceTable.ReadString(2702)))
                {
                    Directory.CreateDirectory(new_txt_folder_src_path + ResourceTable.ReadString(2702));
                }

                string new_images_folder = new_txt_folder_src_path + ResourceTable.ReadString(2687);
                string new_content_folder = new_txt_folder_src_path + ResourceTable.ReadString(2702);
                string new_pages_folder = new_txt_folder_src_path + ResourceTable.ReadString(2644);
                // The read-aloud path is always computed because read_aloud_html and convert_mp3
                // receive it, but the folder is created only when the voice option is on.
                string read_aloud_folder = new_txt_folder_src_path + ResourceTable.ReadString(2717);

                if (UseVoiceCheckBox.Checked)
                {
                    if (!Directory.Exists(read_aloud_folder))
                    {
                        Directory.CreateDirectory(read_aloud_folder);
                    }
                }

                // Three fixed support files from the application folder are copied into the
                // package root, replacing any existing copies.
                File.Copy(Application.StartupPath + ResourceTable.ReadString(2730), new_txt_folder + ResourceTable.ReadString(2841), true);
                File.Copy(Application.StartupPath + ResourceTable.ReadString(2934), new_txt_folder + ResourceTable.ReadString(2999), true);
                File.Copy(Application.StartupPath + ResourceTable.ReadString(3046), new_txt_folder + ResourceTable.ReadString(3083), true);

                // The main template from the application folder gets three placeholder
                // replacements: two with the escaped title and one with the escaped author, each
                // wrapped in fixed markup.
                string content_text = File.ReadAllText(Application.StartupPath + ResourceTable.ReadString(3102));
                content_text = content_text.Replace(ResourceTable.ReadString(3149), ResourceTable.ReadString(3218) + doc_title + ResourceTable.ReadString(3251));
                content_text = content_text.Replace(ResourceTable.ReadString(3288), ResourceTable.ReadString(3361) + doc_author + ResourceTable.ReadString(3396));
                content_text = content_text.Replace(ResourceTable.ReadString(3435), ResourceTable.ReadString(3504) + doc_title + ResourceTable.ReadString(3537));
                File.WriteAllText(new_txt_folder_src_path + ResourceTable.ReadString(3574), content_text);

                if (cPDF.b_kf)
                {
                    // The b_kf template uses the same title and author placeholders, but its third
                    // replacement inserts the title in front of an existing string instead of
                    // replacing a marker.
                    content_text = File.ReadAllText(Application.StartupPath + ResourceTable.ReadString(3591));
                    content_text = content_text.Replace(ResourceTable.ReadString(3149), ResourceTable.ReadString(3218) + doc_title + ResourceTable.ReadString(3251));
                    content_text = content_text.Replace(ResourceTable.ReadString(3288), ResourceTable.ReadString(3361) + doc_author + ResourceTable.ReadString(3396));
                    content_text = content_text.Replace(ResourceTable.ReadString(3537), doc_title + ResourceTable.ReadString(3537));
                    File.WriteAllText(new_txt_kf_folder + ResourceTable.ReadString(3574), content_text);
                }

                // fileList is a field shared with the page-writing loop further down. Each entry
                // is one string of seven fields: page number, file name, left, top, width, height
                // and type. The page loop splits entries on '|', so the separator and the field
                // order used here must stay in step with that split.
                fileList.Clear();

                // manifest_items builds the package's item list: four fixed entries, then entries
                // per attachment and per page, then a closing part and one spine reference per
                // page.
                string manifest_items = ResourceTable.ReadString(3642);
                manifest_items += ResourceTable.ReadString(3665);
                manifest_items += ResourceTable.ReadString(3823);
                manifest_items += ResourceTable.ReadString(3967);

                for (int page_num = 1; page_num < docPdf.Pages.Count + 1; page_num++)
                {
                    // Annotations are indexed from 1. Each one is cast to
                    // FileAttachmentAnnotation; any other annotation type throws
                    // InvalidCastException, which the empty catch swallows, so only file
                    // attachments are exported.
                    if (docPdf.Pages[page_num].Annotations.Count > 0)
                    {
                        for (int annot_num = 1; annot_num <= docPdf.Pages[page_num].Annotations.Count; annot_num++)
                        {
                            try
                            {
                                Aspose.Pdf.InteractiveFeatures.Annotations.FileAttachmentAnnotation attachment = (Aspose.Pdf.InteractiveFeatures.Annotations.FileAttachmentAnnotation)docPdf.Pages[page_num].Annotations[annot_num];
                                string att_name = attachment.File.Name;
                                string att_ext = Path.GetExtension(att_name).ToLower();
                                // Attachment files are named from the page number, a joiner, the
                                // annotation number and the lower-cased original extension. Page
                                // 3, annotation 2 therefore gets a name built from 3 and 2, unique
                                // within the document.
                                string att_path = new_images_folder + ResourceTable.ReadString(4109) + page_num.ToString() + ResourceTable.ReadString(2218) + annot_num.ToString() + att_ext;
                                string att_file = ResourceTable.ReadString(4120) + page_num.ToString() + ResourceTable.ReadString(2218) + annot_num.ToString() + att_ext;

                                SaveStreamToFile(att_path, attachment.File.Contents);

                                string att_media = "";
                                // Two pairs of extensions get a media type and a manifest item. An
                                // attachment with any other extension is still saved and added to
                                // fileList, but with an empty att_media it gets no manifest item
                                // and takes the second type below.
                                if (att_ext == ResourceTable.ReadString(4129) || att_ext == ResourceTable.ReadString(4138))
                                {
                                    if (att_ext == ResourceTable.ReadString(4129))
                                    {
                                        att_media = ResourceTable.ReadString(4147);
                                    }
                                    else
                                    {
                                        att_media = ResourceTable.ReadString(4168);
                                    }
                                    manifest_items = manifest_items + ResourceTable.ReadString(4187) + page_num.ToString() + ResourceTable.ReadString(2218) + annot_num.ToString() + ResourceTable.ReadString(4214) + page_num.ToString() + ResourceTable.ReadString(2218) + annot_num.ToString() + att_ext + ResourceTable.ReadString(4253) + att_media + ResourceTable.ReadString(4282);
                                }
                                else if (att_ext == ResourceTable.ReadString(4293) || att_ext == ResourceTable.ReadString(4302))
                                {
                                    if (att_ext == ResourceTable.ReadString(4293))
                                    {
                                        att_media = ResourceTable.ReadString(4311);
                                    }
                                    else
                                    {
                                        att_media = ResourceTable.ReadString(4332);
                                    }
                                    manifest_items = manifest_items + ResourceTable.ReadString(4187) + page_num.ToString() + ResourceTable.ReadString(2218) + annot_num.ToString() + ResourceTable.ReadString(4214) + page_num.ToString() + ResourceTable.ReadString(2218) + annot_num.ToString() + att_ext + ResourceTable.ReadString(4253) + att_media + ResourceTable.ReadString(4282);
                                }

                                // Attachment rectangles are converted from points to pixels at
                                // target_resolution, measured from the page Rect rather than the
                                // crop box. Example at 150 dpi on a 792-point page with LLY 600
                                // and height 90: (792 - 600) * 150 / 72 = 400, minus 90 * 150 / 72
                                // = 187.5, gives a top of 212.5 pixels.
                                string att_left = (attachment.Rect.LLX * target_resolution / 72d).ToString();
                                string att_top = ((docPdf.Pages[page_num].Rect.Height - attachment.Rect.LLY) * target_resolution / 72d).ToString();
                                att_top = (double.Parse(att_top) - attachment.Rect.Height * target_resolution / 72d).ToString();

                                string att_width = "";
                                string att_height = "";
                                string att_contents = attachment.Contents;

                                // Width and height come from group 1 of two patterns matched
                                // against the annotation's Contents text, with fixed defaults when
                                // a pattern does not match. If Contents is null, Regex.Match
                                // throws and the catch drops the fileList entry after the file has
                                // already been saved.
                                if (Regex.Match(att_contents, ResourceTable.ReadString(4351)).Success)
                                {
                                    att_width = Regex.Match(att_contents, ResourceTable.ReadString(4351)).Groups[1].Value;
                                }
                                if (Regex.Match(att_contents, ResourceTable.ReadString(4374)).Success)
                                {
                                    att_height = Regex.Match(att_contents, ResourceTable.ReadString(4374)).Groups[1].Value;
                                }
                                if (att_width == "")
                                {
                                    att_width = ResourceTable.ReadString(4399);
                                }
                                if (att_height == "")
                                {
                                    att_height = ResourceTable.ReadString(4406);
                                }

                                string att_type = "";
                                // The type follows the media string: the first type if att_media
                                // contains it, otherwise the second, which is also what an empty
                                // att_media gets.
                                if (att_media.IndexOf(ResourceTable.ReadString(4413)) != -1)
                                {
                                    att_type = ResourceTable.ReadString(4413);
                                }
                                else
                                {
                                    att_type = ResourceTable.ReadString(4424);
                                }

                                fileList.Add(page_num.ToString() + ResourceTable.ReadString(4435) + att_file + ResourceTable.ReadString(4435) + att_left + ResourceTable.ReadString(4435) + att_top + ResourceTable.ReadString(4435) + att_width + ResourceTable.ReadString(4435) + att_height + ResourceTable.ReadString(4435) + att_type);
                            }
                            catch
                            {
                            }
                        }

                        // All annotations are then deleted, exported or not, before the page
                        // images are rendered below. Deleting index 1 count times works because
                        // the collection shifts down after each delete. The count is read once so
                        // the loop bound does not shrink.
                        int annot_count = docPdf.Pages[page_num].Annotations.Count;
                        for (int k = 0; k < annot_count; k++)
                        {
                            try
                            {
                                docPdf.Pages[page_num].Annotations.Delete(1);
                            }
                            catch
                            {
                            }
                        }
                    }

                    // A page chosen for read-aloud by check_audio_custom_page gets three manifest
                    // items instead of one; every page then gets two more items.
                    if (UseVoiceCheckBox.Checked && check_audio_custom_page(page_num))
                    {
                        manifest_items = manifest_items + ResourceTable.ReadString(4438) + page_num.ToString() + ResourceTable.ReadString(4467) + page_num.ToString() + ResourceTable.ReadString(4502) + page_num.ToString() + ResourceTable.ReadString(4625);
                        manifest_items = manifest_items + ResourceTable.ReadString(4438) + page_num.ToString() + ResourceTable.ReadString(4644) + page_num.ToString() + ResourceTable.ReadString(4693);
                        manifest_items = manifest_items + ResourceTable.ReadString(4438) + page_num.ToString() + ResourceTable.ReadString(4760) + page_num.ToString() + ResourceTable.ReadString(4803);
                    }
                    else
                    {
                        manifest_items = manifest_items + ResourceTable.ReadString(4438) + page_num.ToString() + ResourceTable.ReadString(4467) + page_num.ToString() + ResourceTable.ReadString(4892);
                    }

                    manifest_items = manifest_items + ResourceTable.ReadString(4983) + page_num.ToString() + ResourceTable.ReadString(4214) + page_num.ToString() + ResourceTable.ReadString(5014);
                    manifest_items = manifest_items + ResourceTable.ReadString(4438) + page_num.ToString() + ResourceTable.ReadString(5081) + page_num.ToString() + ResourceTable.ReadString(5126);
                }

                manifest_items += ResourceTable.ReadString(5189);
                manifest_items += ResourceTable.ReadString(5339);
                manifest_items += ResourceTable.ReadString(5364);
                manifest_items += ResourceTable.ReadString(5401);

                // The spine lists every page once, in page order.
                for (int spine_num = 1; spine_num < docPdf.Pages.Count + 1; spine_num++)
                {
                    manifest_items = manifest_items + ResourceTable.ReadString(5454) + spine_num.ToString() + ResourceTable.ReadString(4282);
                }

                manifest_items += ResourceTable.ReadString(5495);

                // The package template gets the title, the author in three places, today's date in
                // a ResourceTable format, and the manifest inserted right after its marker.
                // Replacing the marker with itself plus the items keeps the marker in the text.
                // Font items are not known yet; they are added before a different marker once the
                // fonts have been converted.
                string package_text = File.ReadAllText(Application.StartupPath + ResourceTable.ReadString(5514));
                package_text = package_text.Replace(ResourceTable.ReadString(5569), ResourceTable.ReadString(5612) + doc_title + ResourceTable.ReadString(5633));
                package_text = package_text.Replace(ResourceTable.ReadString(5656), ResourceTable.ReadString(5707) + doc_author + ResourceTable.ReadString(5732));
                package_text = package_text.Replace(ResourceTable.ReadString(5759), ResourceTable.ReadString(5818) + doc_author + ResourceTable.ReadString(5847));
                package_text = package_text.Replace(ResourceTable.ReadString(5878), ResourceTable.ReadString(5925) + doc_author + ResourceTable.ReadString(5948));
                string today_text = DateTime.Today.ToString(ResourceTable.ReadString(5973));
                package_text = package_text.Replace(ResourceTable.ReadString(5994), ResourceTable.ReadString(6033) + today_text + ResourceTable.ReadString(6052));
                package_text = package_text.Replace(ResourceTable.ReadString(6073), ResourceTable.ReadString(6073) + manifest_items);
                File.WriteAllText(new_txt_folder_src_path + ResourceTable.ReadString(6096), package_text);

                // The b_kf cover size is read from the cover file in usrfolder now, before that
                // file is moved into the b_kf images folder further down. The values fill the size
                // placeholder in the b_kf package.
                int kf_width = 0;
                int kf_height = 0;
                AppHelper.get_image_size(cPDF.usrfolder + ResourceTable.ReadString(2505), ref kf_width, ref kf_height);

                if (cPDF.b_kf)
                {
                    // The b_kf manifest has per-page items only: no attachment items and no
                    // read-aloud items.
                    manifest_items = ResourceTable.ReadString(3642);
                    manifest_items += ResourceTable.ReadString(3665);
                    manifest_items += ResourceTable.ReadString(3823);
                    manifest_items += ResourceTable.ReadString(6121);

                    for (int page_num = 1; page_num < docPdf.Pages.Count + 1; page_num++)
                    {
                        manifest_items = manifest_items + ResourceTable.ReadString(4438) + page_num.ToString() + ResourceTable.ReadString(4467) + page_num.ToString() + ResourceTable.ReadString(4892);
                        manifest_items = manifest_items + ResourceTable.ReadString(4983) + page_num.ToString() + ResourceTable.ReadString(6257) + page_num.ToString() + ResourceTable.ReadString(5014);
                        manifest_items = manifest_items + ResourceTable.ReadString(4438) + page_num.ToString() + ResourceTable.ReadString(6294) + page_num.ToString() + ResourceTable.ReadString(5126);
                    }

                    manifest_items += ResourceTable.ReadString(6333);
                    manifest_items += ResourceTable.ReadString(5339);
                    manifest_items += ResourceTable.ReadString(5364);
                    manifest_items += ResourceTable.ReadString(5401);

                    for (int spine_num = 1; spine_num < docPdf.Pages.Count + 1; spine_num++)
                    {
                        manifest_items = manifest_items + ResourceTable.ReadString(5454) + spine_num.ToString() + ResourceTable.ReadString(4282);
                    }

                    manifest_items += ResourceTable.ReadString(5495);

                    package_text = File.ReadAllText(Application.StartupPath + ResourceTable.ReadString(6487));
                    package_text = package_text.Replace(ResourceTable.ReadString(6546), ResourceTable.ReadString(6567) + kf_width.ToString() + ResourceTable.ReadString(6586) + kf_height.ToString() + ResourceTable.ReadString(6589));
                    package_text = package_text.Replace(ResourceTable.ReadString(5569), ResourceTable.ReadString(5612) + doc_title + ResourceTable.ReadString(5633));
                    package_text = package_text.Replace(ResourceTable.ReadString(6592), doc_author + ResourceTable.ReadString(6592));
                    today_text = DateTime.Today.ToString(ResourceTable.ReadString(6617));
                    package_text = package_text.Replace(ResourceTable.ReadString(5994), ResourceTable.ReadString(6033) + today_text + ResourceTable.ReadString(6052));
                    package_text = package_text.Replace(ResourceTable.ReadString(6073), ResourceTable.ReadString(6073) + manifest_items);
                    File.WriteAllText(new_txt_kf_folder + ResourceTable.ReadString(6096), package_text);
                }

                // Page images are rendered only now, after text blanking and annotation deletion,
                // at target_resolution and JPEG quality 100. Page 7 is written to the images
                // folder as a ResourceTable prefix, 7 and a ResourceTable extension.
                for (int image_num = 1; image_num <= docPdf.Pages.Count; image_num++)
                {
                    probar_update(ResourceTable.ReadString(6626), docPdf.Pages.Count, image_num);

                    using (System.IO.FileStream oImageStream = new System.IO.FileStream(new_images_folder + ResourceTable.ReadString(4109) + image_num + ResourceTable.ReadString(2082), System.IO.FileMode.Create))
                    {
                        Aspose.Pdf.Devices.Resolution resolution = new Aspose.Pdf.Devices.Resolution(target_resolution);
                        Aspose.Pdf.Devices.JpegDevice target_device = new Aspose.Pdf.Devices.JpegDevice(resolution, 100);

                        target_device.Process(docPdf.Pages[image_num], oImageStream);
                        oImageStream.Close();
                    }
                }

                // The cover rendered at the start is copied into the images folder and removed
                // from usrfolder. If it is gone, the first page image is copied under the cover
                // name instead. Any error here is ignored.
                try
                {
                    if (File.Exists(cPDF.usrfolder + ResourceTable.ReadString(2484)))
                    {
                        File.Copy(cPDF.usrfolder + ResourceTable.ReadString(2484), new_images_folder + ResourceTable.ReadString(2484), true);
                        File.Delete(cPDF.usrfolder + ResourceTable.ReadString(2484));
                    }
                    else
                    {
                        File.Copy(new_images_folder + ResourceTable.ReadString(6659), new_images_folder + ResourceTable.ReadString(2484), true);
                    }
                }
                catch
                {
                }

                if (cPDF.b_kf)
                {
                    // The b_kf page images are rendered again from the same blanked document, at a
                    // fixed 96 dpi.
                    for (int image_num = 1; image_num <= docPdf.Pages.Count; image_num++)
                    {
                        probar_update(ResourceTable.ReadString(6626), docPdf.Pages.Count, image_num);

                        using (System.IO.FileStream oImageStream = new System.IO.FileStream(new_kf_images_folder + ResourceTable.ReadString(4109) + image_num + ResourceTable.ReadString(2082), System.IO.FileMode.Create))
                        {
                            Aspose.Pdf.Devices.Resolution resolution = new Aspose.Pdf.Devices.Resolution(96);
                            Aspose.Pdf.Devices.JpegDevice target_device = new Aspose.Pdf.Devices.JpegDevice(resolution, 100);

                            target_device.Process(docPdf.Pages[image_num], oImageStream);
                            oImageStream.Close();
                        }
                    }

                    try
                    {
                        if (File.Exists(cPDF.usrfolder + ResourceTable.ReadString(2505)))
                        {
                            // The b_kf cover is stored in the b_kf images folder under the same
                            // name as the main cover.
                            File.Copy(cPDF.usrfolder + ResourceTable.ReadString(2505), new_kf_images_folder + ResourceTable.ReadString(2484), true);
                            File.Delete(cPDF.usrfolder + ResourceTable.ReadString(2505));
                        }
                        else
                        {
                            File.Copy(new_kf_images_folder + ResourceTable.ReadString(6659), new_kf_images_folder + ResourceTable.ReadString(2484), true);
                        }
                    }
                    catch
                    {
                    }
                }

                // The first external tool runs with the content folder as the process-wide current
                // directory, and receives the source PDF and that folder as arguments. Standard
                // output is read to the end before WaitForExit so the child cannot block on a full
                // output pipe. Only a failure to start is logged; the exit code is not checked.
                probar_update(ResourceTable.ReadString(6680), 0, 0);

                Directory.SetCurrentDirectory(new_content_folder);

                System.Diagnostics.ProcessStartInfo start = new System.Diagnostics.ProcessStartInfo();

                start.CreateNoWindow = true;
                start.UseShellExecute = false;
                start.RedirectStandardOutput = true;
                start.WindowStyle = ProcessWindowStyle.Hidden;
                start.FileName = Application.StartupPath + ResourceTable.ReadString(6713);
                start.Arguments = ResourceTable.ReadString(6756) + currentFilePath + ResourceTable.ReadString(6823) + new_content_folder + ResourceTable.ReadString(6589);
                try
                {
                    using (System.Diagnostics.Process process = System.Diagnostics.Process.Start(start))
                    {
                        process.StandardOutput.ReadToEnd();
                        process.WaitForExit();
                    }
                }
                catch (Exception ex)
                {
                    conversionLog = conversionLog + ex.Message;
                }

                // Each extracted file that matches the pattern is renamed with two regex
                // replacements. The move happens only when no file with the new name exists, which
                // also skips files whose name does not change. Move errors are ignored, and the
                // file keeps its old name.
                string[] extracted_files = Directory.GetFiles(new_content_folder, ResourceTable.ReadString(6830));
                foreach (string extracted_file in extracted_files)
                {
                    string clean_name = Path.GetFileName(extracted_file);
                    clean_name = Regex.Replace(clean_name, ResourceTable.ReadString(6837), ResourceTable.ReadString(6862));
                    clean_name = Regex.Replace(clean_name, ResourceTable.ReadString(6867), ResourceTable.ReadString(6906));

                    if (!File.Exists(new_content_folder + ResourceTable.ReadString(2424) + clean_name))
                    {
                        try
                        {
                            File.Move(extracted_file, new_content_folder + ResourceTable.ReadString(2424) + clean_name);
                        }
                        catch
                        {
                        }
                    }
                }

                // For b_kf the folder is listed again, so the renamed files are the ones copied
                // into the b_kf content folder.
                if (cPDF.b_kf)
                {
                    string[] kf_files = Directory.GetFiles(new_content_folder, ResourceTable.ReadString(6830));
                    foreach (string kf_file in kf_files)
                    {
                        File.Copy(kf_file, new_kf_content_folder + ResourceTable.ReadString(2424) + Path.GetFileName(kf_file), true);
                    }
                }

                // Each extracted font goes through up to four tool runs. font_tool writes a new
                // file for the main content folder and, with b_kf, one for the b_kf folder;
                // font_converter then makes another file from an intermediate one in each folder.
                // The same ProcessStartInfo is reused, so FileName, Arguments and the working
                // directory are set again before every start. An exception for one font is logged,
                // and the loop moves on to the next font.
                string[] font_files = Directory.GetFiles(new_content_folder, ResourceTable.ReadString(6917));
                foreach (string font_file in font_files)
                {
                    try
                    {
                        string font_name = Path.GetFileNameWithoutExtension(font_file);
                        string font_tool = Application.StartupPath + ResourceTable.ReadString(6928);
                        string font_converter = Application.StartupPath + ResourceTable.ReadString(6957);

                        start.CreateNoWindow = true;
                        start.UseShellExecute = false;
                        start.RedirectStandardOutput = true;
                        start.WindowStyle = ProcessWindowStyle.Hidden;
                        start.FileName = font_tool;
                        // font_tool runs with one subfolder of the application folder as current
                        // directory; font_converter uses a different subfolder.
                        Directory.SetCurrentDirectory(Application.StartupPath + ResourceTable.ReadString(6998));

                        start.Arguments = ResourceTable.ReadString(7009) + font_file + ResourceTable.ReadString(6823) + new_content_folder + ResourceTable.ReadString(2424) + font_name + ResourceTable.ReadString(7018);
                        try
                        {
                            using (System.Diagnostics.Process process = System.Diagnostics.Process.Start(start))
                            {
                                process.StandardOutput.ReadToEnd();
                                process.WaitForExit();
                            }
                        }
                        catch (Exception ex)
                        {
                            conversionLog = conversionLog + ex.Message;
                        }

                        start.Arguments = ResourceTable.ReadString(7009) + font_file + ResourceTable.ReadString(6823) + new_kf_content_folder + ResourceTable.ReadString(2424) + font_name + ResourceTable.ReadString(7018);
                        if (cPDF.b_kf)
                        {
                            try
                            {
                                using (System.Diagnostics.Process process = System.Diagnostics.Process.Start(start))
                                {
                                    process.StandardOutput.ReadToEnd();
                                    process.WaitForExit();
                                }
                            }
                            catch
                            {
                            }
                        }

                        string font_in = "";
                        string font_out = "";

                        // The main conversion runs only if the converter's input file exists for
                        // this font in the main content folder. The b_kf conversion runs without
                        // that check, and its failures are not logged.
                        if (File.Exists(new_content_folder + ResourceTable.ReadString(2424) + font_name + ResourceTable.ReadString(7029)))
                        {
                            start.FileName = font_converter;
                            Directory.SetCurrentDirectory(Application.StartupPath + ResourceTable.ReadString(7038));
                            font_in = new_content_folder + ResourceTable.ReadString(2424) + font_name + ResourceTable.ReadString(7029);
                            font_out = new_content_folder + ResourceTable.ReadString(2424) + font_name + ResourceTable.ReadString(7055);
                            start.Arguments = ResourceTable.ReadString(7064) + font_in + ResourceTable.ReadString(7073) + font_out + ResourceTable.ReadString(6589);
                            try
                            {
                                using (System.Diagnostics.Process process = System.Diagnostics.Process.Start(start))
                                {
                                    process.StandardOutput.ReadToEnd();
                                    process.WaitForExit();
                                }
                            }
                            catch (Exception ex)
                            {
                                conversionLog = conversionLog + ex.Message;
                            }
                        }

                        if (cPDF.b_kf)
                        {
                            font_in = new_kf_content_folder + ResourceTable.ReadString(2424) + font_name + ResourceTable.ReadString(7029);
                            font_out = new_kf_content_folder + ResourceTable.ReadString(2424) + font_name + ResourceTable.ReadString(7055);
                            start.Arguments = ResourceTable.ReadString(7064) + font_in + ResourceTable.ReadString(7073) + font_out + ResourceTable.ReadString(6589);
                            try
                            {
                                using (System.Diagnostics.Process process = System.Diagnostics.Process.Start(start))
                                {
                                    process.StandardOutput.ReadToEnd();
                                    process.WaitForExit();
                                }
                            }
                            catch
                            {
                            }
                        }

                        // The current directory is set back to the application folder before
                        // cleanup. The source font and the converter's input files are deleted,
                        // and the converted outputs remain.
                        Directory.SetCurrentDirectory(Application.StartupPath);

                        try
                        {
                            File.Delete(font_file);
                            File.Delete(new_content_folder + ResourceTable.ReadString(2424) + font_name + ResourceTable.ReadString(7029));
                            if (cPDF.b_kf)
                            {
                                File.Delete(new_kf_content_folder + ResourceTable.ReadString(2424) + font_name + ResourceTable.ReadString(7029));
                            }
                        }
                        catch
                        {
                        }
                    }
                    catch (Exception ex)
                    {
                        conversionLog = conversionLog + ex.Message;
                    }
                }

                probar_update(ResourceTable.ReadString(7086), 0, 0);

                // page_width and page_height take the pixel size of the first page image for the
                // CSS page rule, and the b_kf values are overwritten from the b_kf first page
                // image. A load failure leaves the values already held, which is 0 for the main
                // size.
                int page_width = 0;
                int page_height = 0;
                try
                {
                    System.Drawing.Image p_img = System.Drawing.Image.FromFile(new_images_folder + ResourceTable.ReadString(6659));
                    page_width = p_img.Size.Width;
                    page_height = p_img.Size.Height;
                    p_img.Dispose();

                    if (cPDF.b_kf)
                    {
                        System.Drawing.Image k_img = System.Drawing.Image.FromFile(new_kf_images_folder + ResourceTable.ReadString(6659));
                        kf_width = k_img.Size.Width;
                        kf_height = k_img.Size.Height;
                        k_img.Dispose();
                    }
                }
                catch
                {
                }

                // Styles are emitted in fontInfo order. The first time a family appears it gets a
                // face block, and a source line is added if a font file for that family exists in
                // the content folder under one of two suffixes; with neither file the block has no
                // source. Matching is by exact family name, so a font file saved under another
                // name is not linked.
                string css_text = "";
                string css_text_kf = "";
                ArrayList font_families = new ArrayList();

                for (int f = 0; f < fontInfo.Count; f++)
                {
                    fInfo cur_font = (fInfo)fontInfo[f];

                    bool font_listed = false;
                    for (int k = 0; k < font_families.Count; k++)
                    {
                        if (font_families[k].ToString() == cur_font.f_fontfamily)
                        {
                            font_listed = true;
                        }
                    }

                    if (!font_listed)
                    {
                        css_text = css_text + ResourceTable.ReadString(7115) + cur_font.f_fontfamily + ResourceTable.ReadString(7170);
                        css_text_kf = css_text_kf + ResourceTable.ReadString(7115) + cur_font.f_fontfamily + ResourceTable.ReadString(7170);

                        if (File.Exists(new_content_folder + ResourceTable.ReadString(2424) + cur_font.f_fontfamily + ResourceTable.ReadString(7177)))
                        {
                            css_text = css_text + ResourceTable.ReadString(7186) + cur_font.f_fontfamily + ResourceTable.ReadString(7203);
                            css_text_kf = css_text_kf + ResourceTable.ReadString(7186) + cur_font.f_fontfamily + ResourceTable.ReadString(7203);
                        }
                        else if (File.Exists(new_content_folder + ResourceTable.ReadString(2424) + cur_font.f_fontfamily + ResourceTable.ReadString(7055)))
                        {
                            css_text = css_text + ResourceTable.ReadString(7186) + cur_font.f_fontfamily + ResourceTable.ReadString(7218);
                            css_text_kf = css_text_kf + ResourceTable.ReadString(7186) + cur_font.f_fontfamily + ResourceTable.ReadString(7218);
                        }

                        css_text += ResourceTable.ReadString(7233);
                        css_text_kf += ResourceTable.ReadString(7233);
                        font_families.Add(cur_font.f_fontfamily);
                    }

                    // Sizes are rounded first, then scaled with integer arithmetic. Math.Round
                    // rounds halves to even, so 10.5 points becomes 10. At 150 dpi that gives 10 *
                    // 150 / 72 = 20 pixels, and the b_kf size is 10 * 96 / 72 = 13.
                    string font_size_r = (Convert.ToInt32(Math.Round(Convert.ToDouble(cur_font.f_fontsize))) * target_resolution / 72).ToString();
                    string font_size_k = (Convert.ToInt32(Math.Round(Convert.ToDouble(cur_font.f_fontsize))) * 96 / 72).ToString();

                    css_text = css_text + ResourceTable.ReadString(7238) + cur_font.f_fontid + ResourceTable.ReadString(7241);
                    css_text = css_text + ResourceTable.ReadString(7248) + font_size_r + ResourceTable.ReadString(7271);
                    css_text = css_text + ResourceTable.ReadString(7280) + cur_font.f_fontfamily + ResourceTable.ReadString(7307);
                    css_text = css_text + ResourceTable.ReadString(7312) + cur_font.f_color + ResourceTable.ReadString(7307);
                    css_text += ResourceTable.ReadString(7233);

                    css_text_kf = css_text_kf + ResourceTable.ReadString(7238) + cur_font.f_fontid + ResourceTable.ReadString(7241);
                    css_text_kf = css_text_kf + ResourceTable.ReadString(7248) + font_size_k + ResourceTable.ReadString(7271);
                    css_text_kf = css_text_kf + ResourceTable.ReadString(7280) + cur_font.f_fontfamily + ResourceTable.ReadString(7307);
                    css_text_kf = css_text_kf + ResourceTable.ReadString(7312) + cur_font.f_color + ResourceTable.ReadString(7307);
                    css_text_kf += ResourceTable.ReadString(7233);
                }

                // These rules go into the main stylesheet only; the b_kf stylesheet does not get
                // them.
                css_text += ResourceTable.ReadString(7327);
                css_text += ResourceTable.ReadString(7386);
                css_text += ResourceTable.ReadString(7233);

                // Font items are numbered from 1 in font_families order, and only families whose
                // font file exists get one, so the numbers skip where a file is missing. They are
                // inserted in front of a marker in the package file already on disk, which is read
                // back, edited and rewritten.
                string font_manifest = "";
                for (int k = 0; k < font_families.Count; k++)
                {
                    if (File.Exists(new_content_folder + ResourceTable.ReadString(2424) + font_families[k].ToString() + ResourceTable.ReadString(7177)))
                    {
                        font_manifest = font_manifest + ResourceTable.ReadString(7439) + (k + 1).ToString() + ResourceTable.ReadString(7468) + font_families[k].ToString() + ResourceTable.ReadString(7499);
                    }
                    else if (File.Exists(new_content_folder + ResourceTable.ReadString(2424) + font_families[k].ToString() + ResourceTable.ReadString(7055)))
                    {
                        font_manifest = font_manifest + ResourceTable.ReadString(7439) + (k + 1).ToString() + ResourceTable.ReadString(7468) + font_families[k].ToString() + ResourceTable.ReadString(7588);
                    }
                }

                string package_fonts = File.ReadAllText(new_txt_folder_src_path + ResourceTable.ReadString(6096));
                package_fonts = package_fonts.Replace(ResourceTable.ReadString(7677), font_manifest + ResourceTable.ReadString(7677));
                File.WriteAllText(new_txt_folder_src_path + ResourceTable.ReadString(6096), package_fonts);

                if (cPDF.b_kf)
                {
                    package_fonts = File.ReadAllText(new_txt_kf_folder + ResourceTable.ReadString(6096));
                    // The b_kf package gets the same font items, with one substring replaced.
                    package_fonts = package_fonts.Replace(ResourceTable.ReadString(7677), font_manifest.Replace(ResourceTable.ReadString(7700), ResourceTable.ReadString(7727)) + ResourceTable.ReadString(7677));
                    File.WriteAllText(new_txt_kf_folder + ResourceTable.ReadString(6096), package_fonts);
                }

                css_text += ResourceTable.ReadString(7748);
                css_text += ResourceTable.ReadString(7763);
                css_text += ResourceTable.ReadString(7802);
                css_text += ResourceTable.ReadString(7233);
                css_text += ResourceTable.ReadString(7843);
                css_text += ResourceTable.ReadString(7872);
                css_text += ResourceTable.ReadString(7901);
                css_text += ResourceTable.ReadString(7233);
                css_text += ResourceTable.ReadString(7940);
                // The page rule uses the first page image's pixel size from above; the b_kf
                // stylesheet uses the b_kf first page size.
                css_text = css_text + ResourceTable.ReadString(7971) + page_width.ToString() + ResourceTable.ReadString(7271);
                css_text = css_text + ResourceTable.ReadString(7986) + page_height.ToString() + ResourceTable.ReadString(7271);
                css_text += ResourceTable.ReadString(7872);
                css_text += ResourceTable.ReadString(8003);
                css_text += ResourceTable.ReadString(7233);

                css_text_kf += ResourceTable.ReadString(7748);
                css_text_kf += ResourceTable.ReadString(7763);
                css_text_kf += ResourceTable.ReadString(7802);
                css_text_kf += ResourceTable.ReadString(7233);
                css_text_kf += ResourceTable.ReadString(7843);
                css_text_kf += ResourceTable.ReadString(7872);
                css_text_kf += ResourceTable.ReadString(7901);
                css_text_kf += ResourceTable.ReadString(7233);
                css_text_kf += ResourceTable.ReadString(7940);
                css_text_kf = css_text_kf + ResourceTable.ReadString(7971) + kf_width.ToString() + ResourceTable.ReadString(7271);
                css_text_kf = css_text_kf + ResourceTable.ReadString(7986) + kf_height.ToString() + ResourceTable.ReadString(7271);
                css_text_kf += ResourceTable.ReadString(7872);
                css_text_kf += ResourceTable.ReadString(8003);
                css_text_kf += ResourceTable.ReadString(7233);

                File.WriteAllText(new_content_folder + ResourceTable.ReadString(8040), css_text);
                if (cPDF.b_kf)
                {
                    File.WriteAllText(new_kf_content_folder + ResourceTable.ReadString(8040), css_text_kf);
                }

                // The width and height variables are now reloaded from the cover images, so the
                // cover pages use the cover's own size rather than the first page's.
                AppHelper.get_image_size(new_images_folder + ResourceTable.ReadString(2484), ref page_width, ref page_height);
                AppHelper.get_image_size(new_kf_images_folder + ResourceTable.ReadString(2484), ref kf_width, ref kf_height);

                string cover_html = ResourceTable.ReadString(8059);
                cover_html += ResourceTable.ReadString(8092);
                cover_html += ResourceTable.ReadString(8181);
                cover_html = cover_html + ResourceTable.ReadString(8196) + doc_title + ResourceTable.ReadString(8211);
                cover_html = cover_html + ResourceTable.ReadString(8230) + page_width.ToString() + ResourceTable.ReadString(8305) + page_height.ToString() + ResourceTable.ReadString(8324);
                cover_html += ResourceTable.ReadString(8333);
                cover_html = cover_html + ResourceTable.ReadString(8471) + page_width.ToString() + ResourceTable.ReadString(8659) + page_height.ToString() + ResourceTable.ReadString(8680);
                File.WriteAllText(new_pages_folder + ResourceTable.ReadString(8757), cover_html);

                if (cPDF.b_kf)
                {
                    cover_html = ResourceTable.ReadString(8059);
                    cover_html += ResourceTable.ReadString(8092);
                    cover_html += ResourceTable.ReadString(8181);
                    cover_html = cover_html + ResourceTable.ReadString(8196) + doc_title + ResourceTable.ReadString(8211);
                    cover_html = cover_html + ResourceTable.ReadString(8230) + kf_width.ToString() + ResourceTable.ReadString(8305) + kf_height.ToString() + ResourceTable.ReadString(8324);
                    cover_html += ResourceTable.ReadString(8333);
                    // The b_kf cover page differs from the main one only in the markup string
                    // placed before the size.
                    cover_html = cover_html + ResourceTable.ReadString(8780) + kf_width.ToString() + ResourceTable.ReadString(8659) + kf_height.ToString() + ResourceTable.ReadString(8680);
                    File.WriteAllText(new_kf_pages_folder + ResourceTable.ReadString(8757), cover_html);
                }

                // Each page is written from its textInfo entry. Image sizes are read again for
                // every page, so each page's markup uses its own rendered image size.
                int p_filenumber = 1;
                while (p_filenumber < docPdf.Pages.Count + 1)
                {
                    probar_update(ResourceTable.ReadString(8966), docPdf.Pages.Count, p_filenumber);

                    ArrayList page_texts = (ArrayList)textInfo[p_filenumber - 1];
                    string svg_text = "";
                    string svg_text_kf = "";
                    string page_html = "";
                    string page_html_kf = "";

                    AppHelper.get_image_size(new_images_folder + ResourceTable.ReadString(4109) + p_filenumber.ToString() + ResourceTable.ReadString(2082), ref page_width, ref page_height);
                    AppHelper.get_image_size(new_kf_images_folder + ResourceTable.ReadString(4109) + p_filenumber.ToString() + ResourceTable.ReadString(2082), ref kf_width, ref kf_height);

                    page_html += ResourceTable.ReadString(9011);
                    page_html += ResourceTable.ReadString(9044);
                    page_html += ResourceTable.ReadString(8181);
                    page_html = page_html + ResourceTable.ReadString(8196) + doc_title + ResourceTable.ReadString(9328) + p_filenumber.ToString() + ResourceTable.ReadString(8211);
                    page_html += ResourceTable.ReadString(8333);
                    page_html = page_html + ResourceTable.ReadString(9343) + p_filenumber.ToString() + ResourceTable.ReadString(9462);
                    page_html = page_html + ResourceTable.ReadString(8230) + page_width.ToString() + ResourceTable.ReadString(8305) + page_height.ToString() + ResourceTable.ReadString(8324);
                    page_html += ResourceTable.ReadString(9481);
                    page_html += ResourceTable.ReadString(9498);
                    page_html += ResourceTable.ReadString(9513);
                    page_html = page_html + ResourceTable.ReadString(9564) + p_filenumber.ToString() + ResourceTable.ReadString(9613) + page_width.ToString() + ResourceTable.ReadString(8659) + page_height.ToString() + ResourceTable.ReadString(9640);
                    page_html += ResourceTable.ReadString(9663);

                    if (cPDF.b_kf)
                    {
                        page_html_kf += ResourceTable.ReadString(9011);
                        page_html_kf += ResourceTable.ReadString(9044);
                        page_html_kf += ResourceTable.ReadString(8181);
                        page_html_kf = page_html_kf + ResourceTable.ReadString(8196) + doc_title + ResourceTable.ReadString(9328) + p_filenumber.ToString() + ResourceTable.ReadString(8211);
                        page_html_kf += ResourceTable.ReadString(9676);
                        page_html_kf = page_html_kf + ResourceTable.ReadString(9808) + p_filenumber.ToString() + ResourceTable.ReadString(9462);
                        page_html_kf = page_html_kf + ResourceTable.ReadString(8230) + kf_width.ToString() + ResourceTable.ReadString(8305) + kf_height.ToString() + ResourceTable.ReadString(8324);
                        page_html_kf += ResourceTable.ReadString(9481);
                        page_html_kf += ResourceTable.ReadString(9498);
                        page_html_kf = page_html_kf + ResourceTable.ReadString(9921) + p_filenumber.ToString() + ResourceTable.ReadString(10117) + kf_width.ToString() + ResourceTable.ReadString(10146) + kf_height.ToString() + ResourceTable.ReadString(10169);
                        page_html_kf += ResourceTable.ReadString(10184);
                    }

                    // voicedText is a field, and it is reset here for each page so voiced text
                    // does not carry over between pages.
                    voicedText = "";
                    ArrayList voiced_span_starts = new ArrayList();

                    for (int t = 0; t < page_texts.Count; t++)
                    {
                        tInfo curtinfo = (tInfo)page_texts[t];
                        int text_id = t + 1;

                        // Positions are rounded to whole points, then scaled with integer
                        // division. Example: a top of 26.4 rounds to 26; at 150 dpi 26 * 150 / 72
                        // = 54, and for b_kf 26 * 96 / 72 = 34. The b_kf values must be computed
                        // before new_cur_top and new_cur_left are overwritten with their scaled
                        // forms.
                        string new_cur_top = System.Math.Round(double.Parse(curtinfo.p_top)).ToString();
                        string new_cur_left = System.Math.Round(double.Parse(curtinfo.p_left)).ToString();

                        string new_cur_top_k = (Convert.ToInt32(Convert.ToDouble(new_cur_top)) * 96 / 72).ToString();
                        string new_cur_left_k = (Convert.ToInt32(Convert.ToDouble(new_cur_left)) * 96 / 72).ToString();

                        new_cur_top = (Convert.ToInt32(Convert.ToDouble(new_cur_top)) * target_resolution / 72).ToString();
                        new_cur_left = (Convert.ToInt32(Convert.ToDouble(new_cur_left)) * target_resolution / 72).ToString();

                        string new_cur_text = curtinfo.p_text;
                        // Three substitutions are applied to the fragment text; the read-aloud
                        // text later reverses the same three pairs before it is spoken.
                        new_cur_text = new_cur_text.Replace(ResourceTable.ReadString(10199), ResourceTable.ReadString(10202));
                        new_cur_text = new_cur_text.Replace(ResourceTable.ReadString(10213), ResourceTable.ReadString(10216));
                        new_cur_text = new_cur_text.Replace(ResourceTable.ReadString(10225), ResourceTable.ReadString(10228));

                        // On voiced pages the span is not written here. Its opening markup is
                        // queued in voiced_span_starts and its text in voicedText, and both are
                        // emitted after the loop, paired by position.
                        if (UseVoiceCheckBox.Checked && check_audio_custom_page(p_filenumber))
                        {
                            voicedText = voicedText + new_cur_text + ResourceTable.ReadString(10237);
                            voiced_span_starts.Add(ResourceTable.ReadString(10240) + text_id.ToString() + ResourceTable.ReadString(10261) + curtinfo.p_fontid + ResourceTable.ReadString(10280) + text_id.ToString() + ResourceTable.ReadString(10291));
                        }

                        // For normal pages and b_kf pages the text then gets one more substitution
                        // and AppHelper.Text2HexaConversion. Voiced text took its copy before
                        // these two steps, and the conversion is applied later to the whole page
                        // string.
                        new_cur_text = new_cur_text.Replace(ResourceTable.ReadString(1825), ResourceTable.ReadString(10296));
                        new_cur_text = AppHelper.Text2HexaConversion(new_cur_text);

                        if (!(UseVoiceCheckBox.Checked && check_audio_custom_page(p_filenumber)))
                        {
                            // Spans carry the 1-based text_id and the fragment's style id, so each
                            // span matches both its CSS class and its entry in the position file.
                            page_html = page_html + ResourceTable.ReadString(10240) + text_id.ToString() + ResourceTable.ReadString(10261) + curtinfo.p_fontid + ResourceTable.ReadString(10280) + text_id.ToString() + ResourceTable.ReadString(10291);
                            page_html += new_cur_text;
                            page_html += ResourceTable.ReadString(10184);
                        }

                        // The b_kf page always gets plain spans, even on voiced pages.
                        if (cPDF.b_kf)
                        {
                            page_html_kf = page_html_kf + ResourceTable.ReadString(10240) + text_id.ToString() + ResourceTable.ReadString(10261) + curtinfo.p_fontid + ResourceTable.ReadString(10280) + text_id.ToString() + ResourceTable.ReadString(10291) + new_cur_text + ResourceTable.ReadString(10184);
                        }

                        // svg_text gets one entry per fragment with its id and scaled top and
                        // left; the b_kf version uses the 96 dpi values.
                        svg_text = svg_text + ResourceTable.ReadString(10309) + text_id.ToString() + ResourceTable.ReadString(10320) + new_cur_top + ResourceTable.ReadString(10371) + new_cur_left + ResourceTable.ReadString(10388);

                        if (cPDF.b_kf)
                        {
                            svg_text_kf = svg_text_kf + ResourceTable.ReadString(10309) + text_id.ToString() + ResourceTable.ReadString(10320) + new_cur_top_k + ResourceTable.ReadString(10371) + new_cur_left_k + ResourceTable.ReadString(10388);
                        }
                    }

                    if (UseVoiceCheckBox.Checked && check_audio_custom_page(p_filenumber))
                    {
                        // The speech text is built from voicedText: one string is removed, the
                        // fragment delimiter and one other string both become the same
                        // replacement, and the three earlier substitutions are undone.
                        // read_aloud_html receives it together with the page number and the
                        // voiceName field.
                        string read_aloud_text = voicedText.Replace(ResourceTable.ReadString(10401), "");
                        read_aloud_text = read_aloud_text.Replace(ResourceTable.ReadString(10237), ResourceTable.ReadString(1825));
                        read_aloud_text = read_aloud_text.Replace(ResourceTable.ReadString(10296), ResourceTable.ReadString(1825));
                        read_aloud_text = read_aloud_text.Replace(ResourceTable.ReadString(10216), ResourceTable.ReadString(10213));
                        read_aloud_text = read_aloud_text.Replace(ResourceTable.ReadString(10228), ResourceTable.ReadString(10225));
                        read_aloud_text = read_aloud_text.Replace(ResourceTable.ReadString(10202), ResourceTable.ReadString(10199));

                        this.read_aloud_html(read_aloud_text, read_aloud_folder, new_pages_folder, p_filenumber.ToString(), voiceName);

                        // The first and last replacements move one string to a temporary form and
                        // back, so its occurrences are shielded from the middle replacement, which
                        // is the same substitution applied per fragment above.
                        voicedText = AppHelper.Text2HexaConversion(voicedText);
                        voicedText = voicedText.Replace(ResourceTable.ReadString(10406), ResourceTable.ReadString(10425));
                        voicedText = voicedText.Replace(ResourceTable.ReadString(1825), ResourceTable.ReadString(10296));
                        voicedText = voicedText.Replace(ResourceTable.ReadString(10425), ResourceTable.ReadString(10406));

                        // The pairing below is by index. Each voiced fragment added one delimiter
                        // to voicedText, and after the replacements above, each fragment's text
                        // must come out as exactly one '\n'-separated piece. If a piece is lost or
                        // an extra one appears, text lands under the wrong span. If there are
                        // fewer pieces than timings, the index throws and the catch at the end
                        // stops the whole conversion.
                        string[] split_read_aloud = voicedText.Split('\n');

                        for (int i = 0; i < voiced_span_starts.Count; i++)
                        {
                            page_html = page_html + voiced_span_starts[i].ToString() + split_read_aloud[i] + ResourceTable.ReadString(10184);
                        }
                    }

                    // Attachments whose page field equals this page number are placed here, at
                    // positions in the same pixel units as the page image. The first type uses
                    // only position, file name and extension; the second also uses width and
                    // height. Attachments appear only in the main pages, not in the b_kf ones.
                    if (fileList.Count > 0)
                    {
                        for (int i = 0; i < fileList.Count; i++)
                        {
                            string[] att_fields = fileList[i].ToString().Split('|');

                            string att_page = att_fields[0];
                            string att_file = att_fields[1];
                            string att_left = att_fields[2];
                            string att_top = att_fields[3];
                            string att_width = att_fields[4];
                            string att_height = att_fields[5];
                            string att_type = att_fields[6];

                            if (att_page == p_filenumber.ToString())
                            {
                                string att_ext = Path.GetExtension(att_file);
                                att_ext = att_ext.Replace(ResourceTable.ReadString(7238), "");

                                if (att_type == ResourceTable.ReadString(4413))
                                {
                                    page_html = page_html + ResourceTable.ReadString(10454) + att_left + ResourceTable.ReadString(10571) + att_top + ResourceTable.ReadString(10588) + att_file + ResourceTable.ReadString(10645) + att_ext + ResourceTable.ReadString(10674);
                                }
                                else if (att_type == ResourceTable.ReadString(4424))
                                {
                                    page_html = page_html + ResourceTable.ReadString(10703) + att_width + ResourceTable.ReadString(10146) + att_height + ResourceTable.ReadString(10784) + att_left + ResourceTable.ReadString(10571) + att_top + ResourceTable.ReadString(10588) + att_file + ResourceTable.ReadString(10841) + att_ext + ResourceTable.ReadString(10870);
                                }
                            }
                        }
                    }

                    // The main page gets one extra closing string before the common ending; the
                    // b_kf page gets only the ending.
                    page_html += ResourceTable.ReadString(10899);
                    page_html += ResourceTable.ReadString(10926);
                    page_html_kf += ResourceTable.ReadString(10926);

                    // The position file goes to the content folder and the page to the pages
                    // folder, both named from the page number.
                    File.WriteAllText(new_content_folder + ResourceTable.ReadString(4109) + p_filenumber.ToString() + ResourceTable.ReadString(10957), svg_text);
                    File.WriteAllText(new_pages_folder + ResourceTable.ReadString(4109) + p_filenumber.ToString() + ResourceTable.ReadString(10966), page_html);
                    if (cPDF.b_kf)
                    {
                        File.WriteAllText(new_kf_content_folder + ResourceTable.ReadString(4109) + p_filenumber.ToString() + ResourceTable.ReadString(10957), svg_text_kf);
                        File.WriteAllText(new_kf_pages_folder + ResourceTable.ReadString(4109) + p_filenumber.ToString() + ResourceTable.ReadString(10966), page_html_kf);
                    }

                    p_filenumber++;
                }

                // convert_mp3 runs once, after all pages are written, on the whole read-aloud
                // folder.
                if (UseVoiceCheckBox.Checked)
                {
                    this.convert_mp3(read_aloud_folder);
                }

                // The job's PDF copy in usrfolder is deleted here. An output file from an earlier
                // run is also removed, so the existence check after packing cannot be satisfied by
                // an old file.
                File.Delete(currentFilePath);

                try
                {
                    if (File.Exists(cPDF.usrfolder + ResourceTable.ReadString(2424) + cPDF.b_filename + ResourceTable.ReadString(10977)))
                    {
                        File.Delete(cPDF.usrfolder + ResourceTable.ReadString(2424) + cPDF.b_filename + ResourceTable.ReadString(10977));
                    }
                }
                catch { }

                //Page Limitation
                processedCount = docPdf.Pages.Count;
                // processedCount is set to this document's page count and passed, with the working
                // folder, to AppHelper.update_licpage; that call is skipped when
                // AppHelper.lic_totalpage is exactly 5000.
                if (AppHelper.lic_totalpage != 5000)
                {
                    AppHelper.update_licpage(processedCount, new_txt_folder);
                }

                probar_update(ResourceTable.ReadString(10988), 0, 0);

                // The packer runs with the working folder as current directory and writes to an
                // output path in usrfolder. Its FileName is a bare ResourceTable string, not a
                // path under the application folder. The working folder is deleted only when the
                // checked output exists, so after a failed pack it stays on disk.
                Directory.SetCurrentDirectory(new_txt_folder);

                start.CreateNoWindow = true;
                start.UseShellExecute = false;
                start.RedirectStandardOutput = true;
                start.WindowStyle = ProcessWindowStyle.Hidden;
                start.FileName = ResourceTable.ReadString(11037);
                start.Arguments = ResourceTable.ReadString(11054) + cPDF.usrfolder + ResourceTable.ReadString(2424) + cPDF.b_filename + ResourceTable.ReadString(11071);
                try
                {
                    using (System.Diagnostics.Process process = System.Diagnostics.Process.Start(start))
                    {
                        process.StandardOutput.ReadToEnd();
                        process.WaitForExit();
                    }
                }
                catch (Exception ex)
                {
                    conversionLog = conversionLog + ex.Message;
                }

                // From here on the current directory stays at usrfolder. Because the current
                // directory is process-wide, an exception earlier in the method leaves it wherever
                // the last SetCurrentDirectory put it.
                Directory.SetCurrentDirectory(cPDF.usrfolder);

                if (File.Exists(cPDF.usrfolder + ResourceTable.ReadString(2424) + cPDF.b_filename + ResourceTable.ReadString(10977)))
                {
                    try
                    {
                        Directory.Delete(new_txt_folder, true);
                    }
                    catch { }
                }

                if (cPDF.b_kf)
                {
                    // For b_kf another tool runs on the b_kf package file, with a subfolder of the
                    // application folder as current directory. If its result file appears in the
                    // b_kf folder, it is copied to usrfolder under the job's name and the b_kf
                    // folder is deleted; otherwise the folder is kept.
                    if (File.Exists(new_txt_kf_folder + ResourceTable.ReadString(6096)))
                    {
                        start.FileName = ResourceTable.ReadString(11106);
                        Directory.SetCurrentDirectory(Application.StartupPath + ResourceTable.ReadString(11133));
                        string in_kfp = new_txt_kf_folder + ResourceTable.ReadString(6096);
                        start.Arguments = ResourceTable.ReadString(6589) + in_kfp + ResourceTable.ReadString(6589);

                        try
                        {
                            using (System.Diagnostics.Process process = System.Diagnostics.Process.Start(start))
                            {
                                process.StandardOutput.ReadToEnd();
                                process.WaitForExit();
                            }
                        }
                        catch (Exception ex)
                        {
                            conversionLog = conversionLog + ex.Message;
                        }
                    }

                    if (File.Exists(new_txt_kf_folder + ResourceTable.ReadString(11154)))
                    {
                        File.Copy(new_txt_kf_folder + ResourceTable.ReadString(11154), cPDF.usrfolder + ResourceTable.ReadString(2424) + cPDF.b_filename + ResourceTable.ReadString(11181), true);

                        try
                        {
                            Directory.Delete(new_txt_kf_folder, true);
                        }
                        catch { }
                    }
                }

                // This is the final progress label, with position and maximum 0 as for the other
                // phase labels.
                probar_update(ResourceTable.ReadString(11192), 0, 0);

            } catch (Exception ex)
            {
                // Any exception not handled above stops the conversion at that point. Its message
                // is appended to whatever is already logged, and the folders and files written so
                // far are left in place.
                conversionLog = conversionLog + ex.Message;
            }
            
        }
        #endregion

    }
}
