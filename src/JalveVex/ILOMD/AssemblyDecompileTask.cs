using System.Collections;

namespace JalveVex.ILOMD
{
	/// <summary>Decompiles the types of an assembly → namespace → types map to files in its language.</summary>
	internal class AssemblyDecompileTask : ProgressTask
	{
		private readonly DecompilerManager manager;
		private readonly Hashtable classes;
		private readonly LanguageType language;

		internal AssemblyDecompileTask(DecompilerManager manager, Hashtable classes, LanguageType language, object context) : base(string.Empty, "Decompile to files: " + language)
		{
			this.manager = manager;
			this.classes = classes;
			this.language = language;
		}

		protected override void Execute()
		{
			manager.DecompileAssemblies(this, classes, language);
		}
	}
}
