/*
 * Holds a feed's channel text and its items, and writes a publishable photo gallery from them.
 * Items go into an all-items list, and BuildSelectedItems then copies the checked entries of a
 * CheckedListBox into a separate selected list. Every output method reads only that selected list,
 * so BuildSelectedItems must run first. GenerateThumbnails rebuilds a temp folder with a thumbnail
 * and a re-encoded copy of each selected image. CreateRSSFile, CreateHTMLFile and
 * CreateInstructionFile each write one file into a given folder, using the title, link and
 * description set through the setters, and the gallery page links to photos.rss by name.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;
using System.Web;

namespace MediaRSSBuilder3
{
	/// <summary>
	/// Class to store general feed information and a collection of feed items
	/// </summary>
    internal class RSSFeedCollection : IDisposable
	{
        /// <summary>
        /// Channel title, HTML-encoded into the RSS channel, both page titles and the feed link
        /// title attribute.
        /// </summary>
        private string title_;
        /// <summary>
        /// Channel link, also returned by url() and written HTML-encoded into the RSS channel.
        /// </summary>
        private string link_;
        private string description_;
		/// <summary>
		/// allItems_ holds every added item; selectedItems_ is the checked subset rebuilt by
		/// BuildSelectedItems and is the only list the output methods read.
		/// </summary>
		private ArrayList allItems_,selectedItems_;

		public RSSFeedCollection()
		{
			allItems_ = new ArrayList();
			selectedItems_ = new ArrayList();
		}
	
		/// <summary>
		/// ArrayList accepts the same item more than once.
		/// </summary>
		public void addItem(RSSFeedItem i){allItems_.Add(i);}
        /// <summary>
        /// Removes only the first match, which is the same object reference because RSSFeedItem
        /// does not override Equals; selectedItems_ is not touched, so a removed item stays
        /// selected until BuildSelectedItems runs again.
        /// </summary>
        public void removeItem(RSSFeedItem item) { allItems_.Remove(item); }
		public void RemoveAllItems(){allItems_.Clear();}
        public string url() { return link_; }		
		/// <summary>
		/// Both getters hand out the live lists, so a caller that changes them changes this
		/// collection.
		/// </summary>
		public ArrayList getSelectedItems(){return selectedItems_;}
		public ArrayList getItems(){return allItems_;}	
		public void setTitle(string title){title_=title;}
		public void setLink(string link){link_=link;}
		public void setDescription(string description){description_=description;}


        	/// <summary>
        	/// Clears and refills selectedItems_ from the checked rows in list order and returns
        	/// how many were checked; each row must hold an RSSFeedItem or the cast throws.
        	/// Example: five rows with rows 0 and 3 checked give 2, and that order is kept in every
        	/// output file.
        	/// </summary>
        	public int BuildSelectedItems(CheckedListBox list)
        {
            selectedItems_.Clear();
            for (int i = 0; i < list.Items.Count; i++)
            {
                if (list.GetItemChecked(i))
                {
                    selectedItems_.Add((RSSFeedItem)list.Items[i]);
                }
            }
            return selectedItems_.Count;
        }

		public bool GenerateThumbnails(ProgressBar p,bool isRSS)
		{
			// The bar runs from 1 to the number of selected items and steps once per item; with
			// three items it shows 1, 2, 3, and the last PerformStep stays at the maximum.
			p.Maximum=selectedItems_.Count;
			p.Minimum=1;
			p.Value=1;
			p.Step=1;

			// GetTempPath ends with a separator, so this names a _mrss folder directly inside the
			// temp folder.
			string mainPath=Path.GetTempPath()+"_mrss";
			// Removes any earlier output with all its contents; only a missing folder is ignored,
			// and any other error leaves the method as an exception.
			try
			{
				/* clean up directory */
				Directory.Delete(mainPath,true);
			}
			catch(DirectoryNotFoundException){}
			// Failing to create any of the three folders returns false before any image is read.
			try
			{
				/* create directories */
				Directory.CreateDirectory(mainPath);
				Directory.CreateDirectory(mainPath+"\\Thumbs");
				Directory.CreateDirectory(mainPath+"\\Images");
			}
			catch(Exception){return false;}

			/* loop through selected files */
            foreach (RSSFeedItem item in selectedItems_)
            {
				// The picture box starts at the source size and is passed with that size to
				// Global.ResizeImageProportional; its resulting Width and Height become the
				// thumbnail size.
				PictureBox pbox=new PictureBox();
				Image pic=Image.FromFile(item.localPath());			
				pbox.Width=pic.Width;
				pbox.Height=pic.Height;
				Global.ResizeImageProportional(pbox,pic.Width,pic.Height);

				// The source is drawn scaled into a new bitmap of that size with high-quality
				// interpolation, smoothing, pixel offset and compositing.
				Bitmap bmp=new Bitmap(pbox.Width,pbox.Height);
				Graphics g=Graphics.FromImage(bmp);
				g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.SmoothingMode = SmoothingMode.HighQuality;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;
                g.CompositingQuality = CompositingQuality.HighQuality;
				g.DrawImage(pic,0,0,pbox.Width,pbox.Height);
				g.Dispose();
				// A local path naming NoImageFound.jpg gets no files written, yet the progress bar
				// still steps for it.
				if (!item.localPath().Contains("NoImageFound.jpg"))
				{
					// Thumbnails are saved as JPEG and named after the item title, so title Beach
					// gives Thumbs\Beach_thumb.jpg.
					bmp.Save(Path.Combine(mainPath,"Thumbs",item.title()+"_thumb.jpg"),System.Drawing.Imaging.ImageFormat.Jpeg);
					
					// The full image is re-encoded from a Bitmap copy in the format matching its
					// extension and keeps that extension, so title Beach with local path
					// c:\p\b.png gives Images\Beach.png saved as PNG.
					Bitmap copy=new Bitmap(pic);
					
					string oldEx=Path.GetExtension(item.localPath());
					// ToUpper makes the match case-insensitive; any extension other than the four
					// listed writes no full-size copy, though the thumbnail is already saved.
					switch (oldEx.ToUpper())
					{					
						case ".JPG":
						case ".JPEG":
							copy.Save(Path.Combine(mainPath,"Images",item.title()+Path.GetExtension(item.localPath())),System.Drawing.Imaging.ImageFormat.Jpeg);
							break;
						case ".GIF":
							copy.Save(Path.Combine(mainPath,"Images",item.title()+Path.GetExtension(item.localPath())),System.Drawing.Imaging.ImageFormat.Gif);
							break;
						case ".PNG":
							copy.Save(Path.Combine(mainPath,"Images",item.title()+Path.GetExtension(item.localPath())),System.Drawing.Imaging.ImageFormat.Png);
							break;
						case ".BMP":
							copy.Save(Path.Combine(mainPath,"Images",item.title()+Path.GetExtension(item.localPath())),System.Drawing.Imaging.ImageFormat.Bmp);
							break;
                        default:
                            break;
					}
					// Image.FromFile keeps the source file open until the image is disposed, so
					// each item's objects are released before the next item.
					copy.Dispose();
				}
				bmp.Dispose();
				pic.Dispose();
				pbox.Dispose();
				p.PerformStep();
			}			
			// true means the folders were made and every selected item was processed; errors from
			// loading or saving an image surface as exceptions instead.
			return true;
		}

		/// <summary>
		/// Overwrites photos.rss in the given folder. Channel and item text is escaped for XML.
		/// </summary>
		public bool CreateRSSFile(string path,bool isNew)
		{
			// The writer's default UTF-8 encoding matches the encoding declared in the XML header.
			StreamWriter RSSFile=new StreamWriter(path+"\\photos.rss");
			if (RSSFile==null){return false;}				

			RSSFile.WriteLine("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>");
            RSSFile.WriteLine("<rss version=\"2.0\" xmlns:media=\"http://search.yahoo.com/mrss\">");
			RSSFile.WriteLine("<channel>");
			RSSFile.WriteLine("");
			RSSFile.WriteLine("<generator>piclens publisher win 1.0.12</generator>");
			RSSFile.WriteLine("<title>"+HttpUtility.HtmlEncode(title_)+"</title>");
			RSSFile.WriteLine("<link>"+HttpUtility.HtmlEncode(link_)+"</link>");
			RSSFile.WriteLine("<description>"+HttpUtility.HtmlEncode(description_)+"</description>");
			RSSFile.WriteLine("");

            // One item element per selected item, in selection order.
            foreach (RSSFeedItem item in selectedItems_)
			{
				RSSFile.WriteLine("\t<item>");
                RSSFile.WriteLine("\t\t<title>"+HttpUtility.HtmlEncode(item.title())+"</title>");
                RSSFile.WriteLine("\t\t<link>"+HttpUtility.HtmlEncode(item.fullUrl())+"</link>");
                // The guid is written without encoding and is the same value the gallery page's
                // hidden span refers to.
                RSSFile.WriteLine("\t\t<guid>" + item.uuid() + "</guid>");
                // URLs are percent-escaped first, so a space becomes %20, and then HTML-encoded,
                // so an & in a query becomes &amp; inside the attribute.
                RSSFile.WriteLine("\t\t<media:thumbnail url=\"" + HttpUtility.HtmlEncode(Uri.EscapeUriString(item.thumbUrl())) + "\" />");
				// For an existing feed with a known absolute location, that location is used, with
				// the MIME type taken from the thumbnail file name. Otherwise the full URL is used
				// with the type taken from it. An unrecognized extension gives an empty type.
				if ((!isNew)&&(item.absoluteLocal()!=""))
                    RSSFile.WriteLine("\t\t<media:content url=\"" + HttpUtility.HtmlEncode(Uri.EscapeUriString(item.absoluteLocal())) + "\" type=\""+GetImageType(Path.GetFileName(item.thumbUrl()))+"\" />");
				else
                    RSSFile.WriteLine("\t\t<media:content url=\"" + HttpUtility.HtmlEncode(Uri.EscapeUriString(item.fullUrl())) + "\" type=\""+GetImageType(item.fullUrl())+"\" />");
				RSSFile.WriteLine("\t</item>");
				RSSFile.WriteLine("");
			}
			
			RSSFile.WriteLine("</channel>");
			RSSFile.WriteLine("</rss>");

			// Close flushes the buffered text to disk.
			RSSFile.Close();
			return true;
		}

        public bool CreateHTMLFile(string path)
        {
            // Writes gallery.html; its link element points to photos.rss by relative name and
            // carries the id gallery that the hidden spans reference.
            StreamWriter HTMLFile = new StreamWriter(path + "\\gallery.html");
            if (HTMLFile == null) { return false; }
            HTMLFile.WriteLine("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01 Transitional//EN\"");
            HTMLFile.WriteLine("\t\"http://www.w3.org/TR/html4/loose.dtd\">");
            HTMLFile.WriteLine("<html>");
            HTMLFile.WriteLine("<head>");
            HTMLFile.WriteLine("\t<title>" + HttpUtility.HtmlEncode(title_) + "</title>");
            HTMLFile.WriteLine("\t<!-- Step 1: Add a Photos RSS feed to this webpage. //-->");
            HTMLFile.WriteLine("\t<link rel=\"alternate\" href=\"photos.rss\" type=\"application/rss+xml\" title=\"" + HttpUtility.HtmlEncode(title_) + "\" id=\"gallery\" />");
            HTMLFile.WriteLine("\t<!-- Step 2: Include the PiclensLite JavaScript. //-->");
            HTMLFile.WriteLine("\t<script type=\"text/javascript\" src=\"http://lite.piclens.com/current/piclens.js\"></script>");
            HTMLFile.WriteLine("\t<style type=\"text/css\">");
            HTMLFile.WriteLine("\ta { color: #00f; }");
            HTMLFile.WriteLine("\t#pl_main { width: 700px; margin: 20px auto; font-family: Arial; font-size: 14px; line-height: 18px; color: #333; }");
            HTMLFile.WriteLine("\ttable.gallery { padding: 5px; width: 100%;\t}");
            HTMLFile.WriteLine("\ttable.gallery td { text-align: center;\t}");
            HTMLFile.WriteLine("\ttable.gallery img { padding: 5px; margin: 2px; border: 1px solid #ccc; max-width: 120px; max-height: 120px; }");
            HTMLFile.WriteLine("\t.mbf-item { display: none; }");
            HTMLFile.WriteLine("\t</style>");
            HTMLFile.WriteLine("</head>");
            HTMLFile.WriteLine("<body>");
            HTMLFile.WriteLine("\t<div id=\"pl_main\">");
            HTMLFile.WriteLine("\t<h1>"+HttpUtility.HtmlEncode(title_)+"</h1>");
            HTMLFile.WriteLine("\t<hr size=\"1\" style=\"color:#ccc\" />");
            HTMLFile.WriteLine("\t\t<table class=\"gallery\">");
            HTMLFile.WriteLine("\t\t<tr>");
            // count starts a new table row before every sixth cell: with 12 items the rows hold 5,
            // 5 and 2 cells, and with none a single empty row is written.
            int count = 0;
            foreach (RSSFeedItem item in selectedItems_)
            {
                if (count % 5 == 0 && count != 0)
                {
                    HTMLFile.WriteLine("\t\t</tr><tr>");
                }
                // Link and image URLs are percent-escaped but, unlike in the RSS file, not
                // HTML-encoded.
                HTMLFile.WriteLine("\t\t\t<td><a href=\"" + Uri.EscapeUriString(item.fullUrl()) + "\">");
                HTMLFile.WriteLine("\t\t\t\t<img src=\"" + Uri.EscapeUriString(item.thumbUrl()) + "\">");
                // The span, hidden by the mbf-item style above, binds this thumbnail to the feed
                // item whose guid equals this uuid.
                HTMLFile.WriteLine("\t\t\t\t<span class=\"mbf-item\">#gallery " + item.uuid() + "</span>");
                HTMLFile.WriteLine("\t\t\t</a></td>");
                HTMLFile.WriteLine("");
                count++;
            }

            HTMLFile.WriteLine("\t\t</tr>");
            HTMLFile.WriteLine("\t\t</table>");

            HTMLFile.WriteLine("\t<hr size=\"1\" style=\"color:#ccc\">");
            HTMLFile.WriteLine("\t\t<div>");
            // The slide show link calls the start function of the script loaded in the head.
            HTMLFile.WriteLine("\t\t\t<a href=\"javascript:PicLensLite.start();\">Start Slide Show <img src=\"http://lite.piclens.com/images/PicLensButton.png\" alt=\"PicLens\" width=\"16\" height=\"12\" border=\"0\" align=\"absmiddle\"></a>");
            HTMLFile.WriteLine("\t\t</div>");

            HTMLFile.WriteLine("\t</div>");
            HTMLFile.WriteLine("</body>");
            HTMLFile.WriteLine("</html>");
            HTMLFile.Close();
            return true;
        }

        /// <summary>
        /// Writes instructions.html with fixed help text; only the channel title is inserted,
        /// HTML-encoded, once of them inside the example code block.
        /// </summary>
        public bool CreateInstructionFile(string path)
        {
            StreamWriter HTMLFile = new StreamWriter(path + "\\instructions.html");
            if (HTMLFile == null) { return false; }

            HTMLFile.WriteLine("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01 Transitional//EN\"");
            HTMLFile.WriteLine("\t\"http://www.w3.org/TR/html4/loose.dtd\">");
            HTMLFile.WriteLine("<html>");
            HTMLFile.WriteLine("<head>");
            HTMLFile.WriteLine("\t<title>" + HttpUtility.HtmlEncode(title_) + "</title>");
            HTMLFile.WriteLine("\t<link rel=\"alternate\" href=\"photos.rss\" type=\"application/rss+xml\" title=\"" + HttpUtility.HtmlEncode(title_) + "\" id=\"gallery\" />");
            HTMLFile.WriteLine("\t<script type=\"text/javascript\" src=\"http://lite.piclens.com/current/piclens.js\"></script>");
            HTMLFile.WriteLine("\t<style type=\"text/css\">");
            HTMLFile.WriteLine("\ta { color: #00f; }");
            HTMLFile.WriteLine("\t#pl_main { width: 700px; margin: 20px auto; font-family: Arial; font-size: 14px; line-height: 18px; color: #333; }");
            HTMLFile.WriteLine("\ttable.gallery { padding: 5px; width: 100%;\t}");
            HTMLFile.WriteLine("\ttable.gallery td { text-align: center;\t}");
            HTMLFile.WriteLine("\ttable.gallery img { padding: 5px; margin: 2px; border: 1px solid #ccc; max-width: 120px; max-height: 120px; }");
            HTMLFile.WriteLine("\t.mbf-item { display: none; }");
            HTMLFile.WriteLine("\t</style>");
            // Conditional comment read only by Internet Explorer 6 and earlier, where the
            // expression rules cap thumbnails at 120px.
            HTMLFile.WriteLine("\t<!--[if lte IE 6]>");
            HTMLFile.WriteLine("\t<style type=\"text/css\">");
            HTMLFile.WriteLine("\ttable.gallery img { width:expression(document.body.clientWidth > 120? \"120px\": \"auto\" ); height:expression(document.body.clientHeight > 120? \"120px\": \"auto\" ); }");
            HTMLFile.WriteLine("\t</style> ");
            HTMLFile.WriteLine("\t<![endif]-->");
            HTMLFile.WriteLine("</head>");
            HTMLFile.WriteLine("<body>");
            HTMLFile.WriteLine("<div id=\"pl_main\">");
            HTMLFile.WriteLine("\t<h2>Success!</h2>");
            HTMLFile.WriteLine("\tWe've created your designated folder. Now simply upload all the contents in this directory to your website with your favorite FTP program, and your slideshow gallery will be live! <br /><br />");
            HTMLFile.WriteLine("\tSpecifically, you'll want to upload the following folders and files to your site:");
            HTMLFile.WriteLine("\t<ul><li>pl_images</li><li>pl_thumbs</li><li>photos.rss</li><li>gallery.html</li></ul>");
            HTMLFile.WriteLine("\tFor more help, or to learn how to further customize Piclens slideshows for your current website, please visit <a href=\"http://www.gallery-tools.example/publisher\">http://www.gallery-tools.example/publisher</a>.<br/><br/><br/>");
            HTMLFile.WriteLine("\t<h2>Adding PicLens Slideshows to an Existing Webpage</h2>");
            HTMLFile.WriteLine("\tPicLens Publisher creates a sample gallery and RSS Feed that's ready to go live on your website. Read this section only if you want add PicLens slideshows to an existing webpage instead of using the sample gallery.<br/><br/>To add PicLens to an existing webpage, all you need to do is borrow some of the specific code from the sample gallery.html and apply to your existing webpage. You can use any standard text or HTML editor to view the source code of gallery.html and photos.rss.<br/>");
            HTMLFile.WriteLine("\t<ol><li>Upload pl_images, pl_thumbs, and photos.rss to your website</li><br/><br/><li>In your existing webpage, include the RSS feed by adding a &lt;link&gt; tag inside the &lt;head&gt; section of your HTML page:<br/><br/><code>&lt;head&gt;<br>");
            HTMLFile.WriteLine("\t&nbsp;&nbsp;&nbsp;&nbsp;&lt;title&gt;" + HttpUtility.HtmlEncode(title_) + "&lt;/title&gt;<br>&nbsp;&nbsp;&nbsp;&nbsp;<b>&lt;link id=\"gallery\" rel=\"alternate\" href=\"photos.rss\" type=\"application/rss+xml\"></b><br>&lt;/head&gt;</code><br /> <br/>");
            HTMLFile.WriteLine("\t<li>Include in your existing HTML webpage one or more of the images in your feed. PicLens will automatically detect and match your photos on the feed to that on your HTML page in the following two ways:<ul><li>The URL specified in &lt;a href=\"...\"&gt; matches the &lt;link&gt; attribute of the corresponding item in the RSS feed<li>Media Binding Format is used to directly reference the corresponding RSS item. The example gallery.html uses MBF to bind the thumbnails below to their counterparts in <b>photos.rss</b>.<br/><br/></ul><li>Place the javascript below into your HTML webpage, which activates PicLens Lite<br/><br/>");
            HTMLFile.WriteLine("\t<code>&lt;a href=\"javascript:PicLensLite.start();\"&gt;Start Slide Show with PicLens Lite&lt;img src=\"http://lite.piclens.com/images/PicLensButton.png\" alt=\"PicLens\" width=\"16\" height=\"12\" border=\"0\" align=\"absmiddle\"&gt;</a></li>&lt;/a&gt;</code>");

            HTMLFile.WriteLine("</div>");
            HTMLFile.WriteLine("</body>");
            HTMLFile.WriteLine("</html>");
            HTMLFile.Close();
            return true;
        }

        /// <summary>
        /// Maps a file name's extension, case-insensitively, to a MIME type: photo.JPEG gives
        /// image/jpeg, while photo.tif or a name without an extension gives an empty string.
        /// </summary>
        public string GetImageType(string filename)
        {
            string oldEx = System.IO.Path.GetExtension(filename);
            switch (oldEx.ToUpper())
            {
                case ".JPG":
                case ".JPEG":
                    return "image/jpeg";
                case ".GIF":
                    return "image/gif";
                case ".PNG":
                    return "image/png";
                case ".BMP":
                    return "image/bmp";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Nothing is released here; the method lets derived classes hook into the standard dispose
        /// pattern.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
	};

}
