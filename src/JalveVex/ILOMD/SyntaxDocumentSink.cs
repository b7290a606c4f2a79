using CodeModel;
using JalveVex.Windows.Forms;

namespace JalveVex.ILOMD
{
	/// <summary>
	/// Generated code into an editor's document. The first text written replaces what the
	/// document showed (the waiting note, or the code of a reused window); text written between
	/// BeginUpdate and EndUpdate goes into the document at once at EndUpdate.
	/// </summary>
	internal class SyntaxDocumentSink : MessageSink
	{
		private readonly DocumentText target;

		public SyntaxDocumentSink(ISyntaxDocument document, string name, LanguageType language) : this(new DocumentText(document))
		{
		}

		private SyntaxDocumentSink(DocumentText target) : base(target)
		{
			this.target = target;
		}

		/// <summary>Outline buttons: the editor here draws none.</summary>
		public void SetOutlining(bool value)
		{
		}

		public void BeginUpdate()
		{
			target.BeginUpdate();
		}

		public void EndUpdate()
		{
			target.EndUpdate();
		}

		private class DocumentText : ILOMDContainer
		{
			private readonly ISyntaxDocument document;
			private int updates;
			private bool started;

			public DocumentText(ISyntaxDocument document)
			{
				this.document = document;
			}

			public override void Add(string msg)
			{
				base.Add(msg);
				if (updates == 0)
					Send();
			}

			public override void BeginUpdate()
			{
				updates++;
			}

			public override void EndUpdate()
			{
				if (--updates == 0)
					Send();
			}

			private void Send()
			{
				string text = GetText();
				Clear();
				if (!started)
					document.Text = text;
				else if (text.Length != 0)
					document.AppendText(text);
				started = true;
			}
		}
	}
}
