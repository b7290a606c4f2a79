using JalveVex.ILOMD;

namespace App.Resources
{
	/// <summary>Decompiles its item into a document window in its language.</summary>
	internal partial class LanguageNode
	{
		private readonly DecompilerManager manager;
		private readonly object item;
		private readonly LanguageType languageType;
		private readonly object context;

		protected override void Execute()
		{
			manager.DecompileToTargetWithLanguage(this, item, languageType);
		}
	}

	/// <summary>Draws its item's flowchart in the manager's visual language.</summary>
	internal partial class NamedNode
	{
		private readonly DecompilerManager manager;
		private readonly object item;
		private readonly object context;

		protected override void Execute()
		{
			manager.DecompileToTarget(this, item);
		}
	}
}
