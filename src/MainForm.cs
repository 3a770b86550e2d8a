/*
 * Keeps a checked photo list and an RSSFeedCollection in step and publishes the checked photos.
 * AddPhotos, RemovePhoto and ClearPhotos change the list control and collection_ together, with
 * one item object held by both. Publish copies the text boxes into the feed, has the collection
 * make thumbnails and image copies in a temp work folder, copies those into the chosen folder,
 * then writes the feed and pages there.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace MediaRSSBuilder3
{
	/// <summary>
	/// Main window: the photo list, the feed fields, and Publish, which writes the gallery folder
	/// </summary>
	internal partial class MainForm : Form
	{
		internal RSSFeedCollection collection_ = new RSSFeedCollection();

		public MainForm()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Adds each file as a checked photo, named by its file name, with the URLs of the files
		/// GenerateThumbnails writes for it.
		/// </summary>
		internal void AddPhotos(string[] files)
		{
			photoList_.BeginUpdate();
			foreach (string path in files)
			{
				string title = Path.GetFileName(path);
				// These URLs name where Publish later copies the files: for "one.jpg" they are
				// "pl_thumbs/one.jpg_thumb.jpg" and "pl_images/one.jpg.jpg", the full file name
				// followed by its extension again.
				RSSFeedItem item = new RSSFeedItem(path, title, "pl_thumbs/" + title + "_thumb.jpg", "pl_images/" + title + Path.GetExtension(path));
				item.setUUID(Guid.NewGuid().ToString());
				collection_.addItem(item);
				// Added checked. The list holds the same object as collection_, which RemovePhoto
				// relies on to remove it from both.
				photoList_.Items.Add(item, true);
			}
			photoList_.EndUpdate();
		}

		internal void RemovePhoto()
		{
			RSSFeedItem item = photoList_.SelectedItem as RSSFeedItem;
			// SelectedItem is null when nothing is selected, so the button then does nothing.
			if (item == null) { return; }
			photoList_.Items.Remove(item);
			collection_.removeItem(item);
		}

		internal void ClearPhotos()
		{
			photoList_.Items.Clear();
			collection_.RemoveAllItems();
		}

		/// <summary>
		/// Writes the checked photos' gallery into the folder. Returns the message for the user.
		/// </summary>
		internal string Publish(string folder)
		{
			// Returns before anything is written, so with nothing checked the folder is left
			// untouched.
			if (collection_.BuildSelectedItems(photoList_) == 0) { return "No photo is checked."; }
			collection_.setTitle(titleBox_.Text);
			collection_.setLink(linkBox_.Text);
			collection_.setDescription(descriptionBox_.Text);
			if (!collection_.GenerateThumbnails(progressBar_, true)) { return "The work folder could not be made."; }
			// GetTempPath ends in a separator, so plain concatenation gives the _mrss folder
			// inside the temp folder.
			string workPath = Path.GetTempPath() + "_mrss";
			CopyFiles(Path.Combine(workPath, "Thumbs"), Path.Combine(folder, "pl_thumbs"));
			CopyFiles(Path.Combine(workPath, "Images"), Path.Combine(folder, "pl_images"));
			collection_.CreateRSSFile(folder, true);
			collection_.CreateHTMLFile(folder);
			collection_.CreateInstructionFile(folder);
			return "The gallery is in " + folder + ". See instructions.html there for how to upload it.";
		}

		private static void CopyFiles(string from, string to)
		{
			Directory.CreateDirectory(to);
			foreach (string file in Directory.GetFiles(from))
			{
				// Overwrites, so publishing again into the same folder replaces earlier copies.
				File.Copy(file, Path.Combine(to, Path.GetFileName(file)), true);
			}
		}

		private void addButton_Click(object sender, EventArgs e)
		{
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Multiselect = true;
				dialog.Filter = "Photos (*.jpg;*.jpeg;*.gif;*.png;*.bmp)|*.jpg;*.jpeg;*.gif;*.png;*.bmp";
				if (dialog.ShowDialog(this) == DialogResult.OK) { AddPhotos(dialog.FileNames); }
			}
		}

		private void removeButton_Click(object sender, EventArgs e) { RemovePhoto(); }

		private void clearButton_Click(object sender, EventArgs e) { ClearPhotos(); }

		private void publishButton_Click(object sender, EventArgs e)
		{
			// Checked before the folder dialog so the user is not asked for a folder for nothing;
			// Publish checks again because it is also called directly.
			if (collection_.BuildSelectedItems(photoList_) == 0)
			{
				MessageBox.Show(this, "No photo is checked.");
				return;
			}
			using (FolderBrowserDialog dialog = new FolderBrowserDialog())
			{
				if (dialog.ShowDialog(this) == DialogResult.OK) { MessageBox.Show(this, Publish(dialog.SelectedPath)); }
			}
		}
	};
}
