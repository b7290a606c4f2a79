namespace JalveVex.ILOMD.Options
{
	/// <summary>The project: the assemblies open in the browser, under a name.</summary>
	public class Project
	{
		private readonly string name;

		public Project(string name)
		{
			this.name = name;
		}

		public string GetName()
		{
			return name;
		}
	}
}
