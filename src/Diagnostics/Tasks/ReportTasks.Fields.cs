namespace Diagnostics.Tasks
{
	/// <summary>The fields of the report tasks.</summary>
	internal partial class GroupedValuesTask
	{
		private System.IServiceProvider m_ServiceProvider;
		private JalveVex.Info.Informer m_Informer;
	}

	internal partial class FlaggedValuesTask
	{
		private System.IServiceProvider m_ServiceProvider;
		private JalveVex.Info.Informer m_Informer;
	}

	internal partial class ProjectReportTask
	{
		private System.IServiceProvider m_ServiceProvider;
		private JalveVex.Info.Informer m_Informer;
		private bool m_TrackHits;
	}
}
