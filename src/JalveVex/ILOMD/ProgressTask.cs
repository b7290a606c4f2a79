namespace JalveVex.ILOMD
{
	/// <summary>
	/// A job the host's scheduler runs off the UI thread: the tasks' shared shape (a name, a
	/// caption, its one overridden run), with a caption and a description for the status line and
	/// a progress value out of a maximum.
	/// </summary>
	internal abstract class ProgressTask : Diagnostics.Tasks.ReportTaskBase
	{
		private string caption;
		private string description;
		private int maximum;
		private int value;

		protected ProgressTask(string name, string caption)
			: base(name, caption)
		{
			this.caption = caption;
		}

		public string Caption { get { return caption; } }
		public string Description { get { return description; } }

		public void SetCaption(string text) { caption = text; }
		public void SetDescription(string text) { description = text; }
		public void SetMaximum(int max) { maximum = max; }
		public int GetMaximum() { return maximum; }
		public void SetValue(int position) { value = position; }
		public int GetValue() { return value; }
	}
}
