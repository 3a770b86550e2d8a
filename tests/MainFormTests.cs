/*
 * Tests MainForm without showing it, calling AddPhotos, Publish, RemovePhoto and ClearPhotos
 * directly and reading its internal controls, its collection and the output folders. Photo files
 * and folders come from the FeedTests helpers.
 */
using System.Drawing.Imaging;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using MediaRSSBuilder3;
using Xunit;

public class MainFormTests
{
	[Fact]
	public void PublishWritesTheCheckedPhotosGallery()
	{
		string photos = FeedTests.NewFolder(), output = FeedTests.NewFolder();
		MainForm form = new MainForm();
		form.AddPhotos(new[] {
			FeedTests.Photo(photos, "one.jpg", 200, 150, ImageFormat.Jpeg),
			FeedTests.Photo(photos, "two.png", 50, 40, ImageFormat.Png),
			FeedTests.Photo(photos, "three.gif", 30, 30, ImageFormat.Gif) });
		// Unchecks three.gif, which must then appear nowhere in the output.
		form.photoList_.SetItemChecked(2, false);
		// The ampersand checks that the title is escaped: LoadXml throws on a bare &.
		form.titleBox_.Text = "My trip & more";
		form.linkBox_.Text = "http://example.com/trip";
		form.descriptionBox_.Text = "Photos of the trip";

		form.Publish(output);

		// Names come from the URLs AddPhotos builds: title "one.jpg" gives "one.jpg_thumb.jpg" and
		// "one.jpg.jpg".
		Assert.Equal(new[] { "one.jpg_thumb.jpg", "two.png_thumb.jpg" }, Sorted(Path.Combine(output, "pl_thumbs")));
		Assert.Equal(new[] { "one.jpg.jpg", "two.png.png" }, Sorted(Path.Combine(output, "pl_images")));
		string rss = File.ReadAllText(Path.Combine(output, "photos.rss"));
		XmlDocument feed = new XmlDocument();
		feed.LoadXml(rss);
		Assert.Equal("My trip & more", feed.SelectSingleNode("/rss/channel/title").InnerText);
		Assert.Contains("<link>http://example.com/trip</link>", rss);
		Assert.Contains("<description>Photos of the trip</description>", rss);
		Assert.Equal(2, Regex.Matches(rss, "<item>").Count);
		Assert.DoesNotContain("three", rss);
		string html = File.ReadAllText(Path.Combine(output, "gallery.html"));
		for (int i = 0; i < 2; i++)
		{
			// Items 0 and 1 are the checked ones; the GUIDs AddPhotos gave them must reach both
			// the feed and the gallery.
			RSSFeedItem item = (RSSFeedItem)form.photoList_.Items[i];
			Assert.Contains("<guid>" + item.uuid() + "</guid>", rss);
			Assert.Contains("<link>" + item.fullUrl() + "</link>", rss);
			Assert.Contains("<img src=\"" + item.thumbUrl() + "\">", html);
		}
		Assert.Contains("url=\"pl_images/one.jpg.jpg\" type=\"image/jpeg\"", rss);
		Assert.Contains("url=\"pl_images/two.png.png\" type=\"image/png\"", rss);
		Assert.True(File.Exists(Path.Combine(output, "instructions.html")));
	}

	[Fact]
	public void RemoveAndClearKeepTheListAndTheCollectionInStep()
	{
		MainForm form = new MainForm();
		// The paths need not exist, since AddPhotos reads no file.
		form.AddPhotos(new[] { "/photos/a.jpg", "/photos/b.jpg", "/photos/c.jpg" });
		form.photoList_.SelectedIndex = 1;

		form.RemovePhoto();

		// Compares by ToString, which this check expects to give the title.
		Assert.Equal(new[] { "a.jpg", "c.jpg" }, new[] { form.photoList_.Items[0].ToString(), form.photoList_.Items[1].ToString() });
		// Equal counts show the list and collection_ stayed in step.
		Assert.Equal(form.photoList_.Items.Count, form.collection_.getItems().Count);
		Assert.DoesNotContain(form.collection_.getItems().ToArray(), item => ((RSSFeedItem)item).title() == "b.jpg");

		form.ClearPhotos();

		Assert.Empty(form.photoList_.Items);
		Assert.Empty(form.collection_.getItems());
	}

	[Fact]
	public void PublishWithNothingCheckedWritesNothing()
	{
		string photos = FeedTests.NewFolder(), output = FeedTests.NewFolder();
		MainForm form = new MainForm();
		form.AddPhotos(new[] { FeedTests.Photo(photos, "one.jpg", 20, 20, ImageFormat.Jpeg) });
		form.photoList_.SetItemChecked(0, false);

		// With nothing checked, Publish returns this message before any file or folder is made.
		Assert.Equal("No photo is checked.", form.Publish(output));
		Assert.Empty(Directory.GetFileSystemEntries(output));
	}

	static string[] Sorted(string folder)
	{
		// Sorted because GetFiles gives no set order.
		string[] names = System.Array.ConvertAll(Directory.GetFiles(folder), Path.GetFileName);
		System.Array.Sort(names);
		return names;
	}
}
