using System;
using System.Windows.Forms;

namespace MediaRSSBuilder3
{
	/// <summary>
	/// Helpers shared by the feed classes
	/// </summary>
	internal class Global
	{
		/// <summary>
		/// Thumbnails fit in a square of this many pixels, the size gallery.html caps them at.
		/// </summary>
		private const int ThumbnailSize = 120;

		/// <summary>
		/// Shrinks the box from the photo's size (width x height) to its thumbnail size: it fits in
		/// ThumbnailSize x ThumbnailSize and keeps the photo's ratio. A photo that fits keeps its size.
		/// </summary>
		public static void ResizeImageProportional(PictureBox box, int width, int height)
		{
			if (width <= ThumbnailSize && height <= ThumbnailSize)
			{
				box.Width = width;
				box.Height = height;
				return;
			}
			double scale = Math.Min((double)ThumbnailSize / width, (double)ThumbnailSize / height);
			box.Width = Math.Max(1, (int)Math.Round(width * scale));
			box.Height = Math.Max(1, (int)Math.Round(height * scale));
		}
	};
}
