namespace JalveVex.ILOMD
{
	/// <summary>
	/// A job the host's scheduler runs off the UI thread: a name, a caption and a description for
	/// the status line, a progress value out of a maximum, and its one overridden run.
	/// </summary>
	internal abstract class ProgressTask
	{
		private readonly string name;
		private string caption;
		private string description;
		private int maximum;
		private int value;

		protected ProgressTask(string name, string caption)
		{
			this.name = name;
			this.caption = caption;
		}

		public string Name { get { return name; } }
		public string Caption { get { return caption; } }
		public string Description { get { return description; } }

		public void SetCaption(string text) { caption = text; }
		public void SetDescription(string text) { description = text; }
		public void SetMaximum(int max) { maximum = max; }
		public int GetMaximum() { return maximum; }
		public void SetValue(int position) { value = position; }
		public int GetValue() { return value; }

		public void Run()
		{
			Execute();
		}

		protected abstract void Execute();
	}
}
