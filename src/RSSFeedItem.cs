/*
 * Holds one photo's values: its title, thumbnail and full URLs, local file path, guid and an
 * optional absolute location, each read and written through plain getter and setter methods, with
 * ToString giving the title.
 */
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MediaRSSBuilder3
{
	/// <summary>
	/// Class to store information of a particular photo in a directory
	/// </summary>
	internal class RSSFeedItem : IDisposable
	{
        /// <summary>
        /// Written as the item's guid in the RSS file and in the gallery's hidden span; null unless
        /// setUUID is called.
        /// </summary>
        private string uuid_;
		private string title_;
		private string thumbUrl_;
		private string fullUrl_;
		private string localPath_;
		/// <summary>
		/// Every constructor sets this to an empty string, the value CreateRSSFile tests to fall
		/// back to the full URL.
		/// </summary>
		private string absoluteLocal_;		

		public RSSFeedItem(string localPath, string title, string thumbUrl, string fullUrl)
		{
			localPath_=localPath;
			title_=title;
			thumbUrl_=thumbUrl;
			fullUrl_=fullUrl;
			absoluteLocal_="";
		}

		/// <summary>
		/// Copies title, URLs and local path but not the uuid, which stays null, and resets the
		/// absolute location to empty.
		/// </summary>
		public RSSFeedItem(RSSFeedItem other)
		{
			title_=other.title_;
			thumbUrl_=other.thumbUrl_;
			fullUrl_=other.fullUrl_;
			localPath_=other.localPath_;
			absoluteLocal_="";
		}

		public RSSFeedItem()
		{
			absoluteLocal_="";
		}
		
		public string title(){return title_;}
		public string thumbUrl(){return thumbUrl_;}
		public string fullUrl(){return fullUrl_;}
		public string localPath(){return localPath_;}
        public string uuid() { return uuid_; }
		public string absoluteLocal(){return absoluteLocal_;}

		public void setTitle(string title){title_=title;}
		public void setThumbnailURL(string thumbUrl){thumbUrl_=thumbUrl;}
		public void setFullURL(string fullUrl){fullUrl_=fullUrl;}
		public void setLocalPath(string localPath){localPath_=localPath;}
        public void setUUID(string uuid) { uuid_ = uuid; }
		public void setAbsoluteLocal(string absoluteLocal){absoluteLocal_=absoluteLocal;}		

		/// <summary>
		/// A CheckedListBox shows each item through ToString, so its rows show titles.
		/// </summary>
		public override string ToString()
		{		
			return title_;
		}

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
