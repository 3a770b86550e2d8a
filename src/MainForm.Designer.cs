using System.Drawing;
using System.Windows.Forms;

namespace MediaRSSBuilder3
{
	internal partial class MainForm
	{
		internal CheckedListBox photoList_;
		internal TextBox titleBox_, linkBox_, descriptionBox_;
		internal ProgressBar progressBar_;

		private void InitializeComponent()
		{
			photoList_ = new CheckedListBox { Location = new Point(12, 12), Size = new Size(300, 260) };
			titleBox_ = new TextBox { Location = new Point(420, 12), Width = 260 };
			linkBox_ = new TextBox { Location = new Point(420, 42), Width = 260 };
			descriptionBox_ = new TextBox { Location = new Point(420, 72), Size = new Size(260, 120), Multiline = true };
			progressBar_ = new ProgressBar { Location = new Point(12, 320), Width = 668 };
			Button addButton = new Button { Text = "Add Photos...", Location = new Point(12, 280), Width = 100 };
			Button removeButton = new Button { Text = "Remove", Location = new Point(122, 280) };
			Button clearButton = new Button { Text = "Clear", Location = new Point(207, 280) };
			Button publishButton = new Button { Text = "Publish...", Location = new Point(580, 280), Width = 100 };
			addButton.Click += addButton_Click;
			removeButton.Click += removeButton_Click;
			clearButton.Click += clearButton_Click;
			publishButton.Click += publishButton_Click;

			Controls.AddRange(new Control[] {
				photoList_, addButton, removeButton, clearButton,
				new Label { Text = "Title", Location = new Point(330, 15), Width = 85 }, titleBox_,
				new Label { Text = "Link", Location = new Point(330, 45), Width = 85 }, linkBox_,
				new Label { Text = "Description", Location = new Point(330, 75), Width = 85 }, descriptionBox_,
				progressBar_, publishButton });
			Text = "MediaRSSBuilder3";
			ClientSize = new Size(692, 355);
		}
	};
}
