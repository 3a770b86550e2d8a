/*
 * Tests RSSFeedCollection on real image files: each test saves blank bitmaps into a fresh temp
 * folder, builds a collection with every item checked, and inspects what it writes. Thumbnails and
 * image copies are read back from the shared _mrss work folder under the temp path, while the feed
 * and gallery go to the test's own folder.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using MediaRSSBuilder3;
using Xunit;

// GenerateThumbnails always works in the same temp folder.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class FeedTests
{
	internal static string NewFolder()
	{
		// The "N" format gives 32 hex digits with no hyphens, so each call makes a new folder;
		// folders are not removed afterwards.
		string folder = Path.Combine(Path.GetTempPath(), "mrss_test_" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		return folder;
	}

	internal static string Photo(string folder, string name, int width, int height, ImageFormat format)
	{
		string path = Path.Combine(folder, name);
		// Disposing the bitmap releases the file so the code under test can open it.
		using (Bitmap bmp = new Bitmap(width, height)) { bmp.Save(path, format); }
		return path;
	}

	static RSSFeedCollection Select(params RSSFeedItem[] items)
	{
		RSSFeedCollection feed = new RSSFeedCollection();
		CheckedListBox list = new CheckedListBox();
		foreach (RSSFeedItem item in items)
		{
			feed.addItem(item);
			// Every item is added checked, so BuildSelectedItems selects all of them.
			list.Items.Add(item, true);
		}
		feed.BuildSelectedItems(list);
		return feed;
	}

	static Size SizeOf(string path)
	{
		// Image.FromFile holds the file open until disposed; Size is a struct, so the returned
		// value outlives the image.
		using (Image image = Image.FromFile(path)) { return image.Size; }
	}

	[Fact]
	public void GenerateThumbnailsFitsThumbnailsIn120AndCopiesInTheExtensionsFormat()
	{
		string folder = NewFolder();
		RSSFeedCollection feed = Select(
			new RSSFeedItem(Photo(folder, "wide.jpg", 300, 200, ImageFormat.Jpeg), "wide", "", ""),
			new RSSFeedItem(Photo(folder, "tall.gif", 100, 400, ImageFormat.Gif), "tall", "", ""),
			new RSSFeedItem(Photo(folder, "small.png", 80, 60, ImageFormat.Png), "small", "", ""));
		ProgressBar bar = new ProgressBar();

		Assert.True(feed.GenerateThumbnails(bar, true));

		string work = Path.Combine(Path.GetTempPath(), "_mrss");
		// Expected sizes follow the fit-in-120 rule: 300x200 scales by min(120/300, 120/200) = 0.4
		// to 120x80, 100x400 by 0.3 to 30x120, and 80x60 already fits so it is kept.
		Assert.Equal(new Size(120, 80), SizeOf(Path.Combine(work, "Thumbs", "wide_thumb.jpg")));
		Assert.Equal(new Size(30, 120), SizeOf(Path.Combine(work, "Thumbs", "tall_thumb.jpg")));
		Assert.Equal(new Size(80, 60), SizeOf(Path.Combine(work, "Thumbs", "small_thumb.jpg")));
		// The copy is named by the title plus the source extension and must keep the PNG format.
		using (Image copy = Image.FromFile(Path.Combine(work, "Images", "small.png")))
		{
			Assert.Equal(ImageFormat.Png, copy.RawFormat);
			Assert.Equal(new Size(80, 60), copy.Size);
		}
		// An exact count, so files left in the shared work folder by an earlier run would fail it.
		Assert.Equal(3, Directory.GetFiles(Path.Combine(work, "Images")).Length);
	}

	[Fact]
	public void GenerateThumbnailsSkipsThePlaceholderButAdvancesTheProgress()
	{
		string folder = NewFolder();
		RSSFeedCollection feed = Select(
			new RSSFeedItem(Photo(folder, "a.jpg", 10, 10, ImageFormat.Jpeg), "a", "", ""),
			new RSSFeedItem(Photo(folder, "NoImageFound.jpg", 10, 10, ImageFormat.Jpeg), "none", "", ""),
			new RSSFeedItem(Photo(folder, "c.jpg", 10, 10, ImageFormat.Jpeg), "c", "", ""));
		ProgressBar bar = new ProgressBar();

		feed.GenerateThumbnails(bar, true);

		string work = Path.Combine(Path.GetTempPath(), "_mrss");
		// GetFiles gives no set order, so the names are sorted before comparing.
		string[] thumbs = Array.ConvertAll(Directory.GetFiles(Path.Combine(work, "Thumbs")), Path.GetFileName);
		Array.Sort(thumbs);
		Assert.Equal(new[] { "a_thumb.jpg", "c_thumb.jpg" }, thumbs);
		Assert.False(File.Exists(Path.Combine(work, "Images", "none.jpg")));
		// The photo file named NoImageFound.jpg gets neither thumbnail nor copy, yet the bar still
		// counts all three items.
		Assert.Equal(3, bar.Value);
	}

	[Fact]
	public void FeedAndGalleryGiveMimeTypesRowsOfFiveAndMatchingUuids()
	{
		string[] titles = { "a.JPG", "b.jpeg", "c.Gif", "d.png", "e.BMP", "f.tif", "g" };
		// The type follows the extension regardless of case; .tif and no extension give an empty
		// type.
		string[] types = { "image/jpeg", "image/jpeg", "image/gif", "image/png", "image/bmp", "", "" };
		RSSFeedItem[] items = new RSSFeedItem[titles.Length];
		for (int i = 0; i < titles.Length; i++)
		{
			items[i] = new RSSFeedItem("", titles[i], "pl_thumbs/" + titles[i], "pl_images/" + titles[i]);
			items[i].setUUID("uuid-" + i);
		}
		RSSFeedCollection feed = Select(items);
		string folder = NewFolder();

		Assert.True(feed.CreateRSSFile(folder, true));
		Assert.True(feed.CreateHTMLFile(folder));

		string rss = File.ReadAllText(Path.Combine(folder, "photos.rss"));
		// Lazy matching pairs each guid with the next type attribute, giving one match per item in
		// order.
		MatchCollection content = Regex.Matches(rss, "<guid>(.*?)</guid>[\\s\\S]*?type=\"(.*?)\"");
		Assert.Equal(titles.Length, content.Count);
		for (int i = 0; i < titles.Length; i++)
		{
			Assert.Equal("uuid-" + i, content[i].Groups[1].Value);
			Assert.Equal(types[i], content[i].Groups[2].Value);
		}
		string html = File.ReadAllText(Path.Combine(folder, "gallery.html"));
		string[] rows = Regex.Split(html, "</tr><tr>");
		// Seven items split into two rows, the first holding five cells.
		Assert.Equal(2, rows.Length);
		Assert.Equal(5, Regex.Matches(rows[0], "<td>").Count);
		MatchCollection spans = Regex.Matches(html, "#gallery (.*?)</span>");
		Assert.Equal(titles.Length, spans.Count);
		for (int i = 0; i < titles.Length; i++) { Assert.Equal("uuid-" + i, spans[i].Groups[1].Value); }
	}
}
