/*
 * Provides the try, finally and catch sections as lavender collection containers. Each one starts
 * with a default caption taken from string resources, which the constructor taking a string then
 * replaces.
 */
using UmlCore;

namespace JalveVex.UML
{
	public class TryStatementsHolder : FlowchartExtensions.CollectionContainer, IUmlObjectsCollectionContainer
	{
		public TryStatementsHolder() : base()
		{
			// Sets the same lavender the base constructor sets, so ShouldSerializeBackColor still
			// reports the default.
			this.BackColor=System.Drawing.Color.Lavender;
			this.SetCaption((string)FlowchartExtensions.StringResources.TryCaption());
		}
		/// <summary>
		/// Chaining through this() sets the resource caption first, and the given label then
		/// overwrites it.
		/// </summary>
		public TryStatementsHolder(string label) : this()
		{
			this.SetCaption(label);
		}

	}
	public class FinallyStatementsHolder : FlowchartExtensions.CollectionContainer, IUmlObjectsCollectionContainer
	{
		public FinallyStatementsHolder() : base()
		{
			this.BackColor=System.Drawing.Color.Lavender;
			this.SetCaption((string)FlowchartExtensions.StringResources.FinallyCaption());
		}
		public FinallyStatementsHolder(string label) : this()
		{
			this.SetCaption(label);

		}
	}
	public class CatchClauseHolder : FlowchartExtensions.CollectionContainer, IUmlObjectsCollectionContainer
	{
		public CatchClauseHolder() : base()
		{
			this.BackColor=System.Drawing.Color.Lavender;
			this.SetCaption((string)FlowchartExtensions.StringResources.CatchCaption());
		}
		public CatchClauseHolder(string label) : this()
		{
			this.SetCaption(label);

		}

	}
}
