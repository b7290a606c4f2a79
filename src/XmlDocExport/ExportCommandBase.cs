namespace XmlDocExport
{
	/// <summary>
	/// An export command: the program's task shape (ReportTaskBase) run by OnExecute.
	/// </summary>
	internal abstract class ExportCommandBase : Diagnostics.Tasks.ReportTaskBase
	{
		protected ExportCommandBase(string name, string caption) : base(name, caption)
		{
		}

		protected override void Execute()
		{
			OnExecute();
		}

		protected abstract void OnExecute();
	}

	/// <summary>The output the export reports to (the main window's messages pane).</summary>
	internal interface IOutputPane
	{
		void ShowInfo(string text);
	}
}
