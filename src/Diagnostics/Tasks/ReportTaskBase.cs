namespace Diagnostics.Tasks
{
	/// <summary>
	/// The shape the program's tasks share: a name, a caption, one overridden run, a status line
	/// and progress steps. XmlDocExport's ExportCommandBase is this class under its own run.
	/// </summary>
	internal abstract class ReportTaskBase
	{
		private readonly string name;
		private readonly string caption;
		private string statusMessage;
		private int progressSteps;
		private int progress;

		protected ReportTaskBase(string name, string caption)
		{
			this.name = name;
			this.caption = caption;
		}

		public string GetName()
		{
			return name;
		}

		public string GetStatusMessage()
		{
			return statusMessage;
		}

		public void InitStatusMessage(string message)
		{
			statusMessage = message;
		}

		public void InitProgress(int steps)
		{
			progressSteps = steps;
			progress = 0;
		}

		public void StepProgress(int step)
		{
			progress = step;
		}

		public int GetProgressSteps()
		{
			return progressSteps;
		}

		public void Run()
		{
			Execute();
		}

		protected abstract void Execute();
	}
}
