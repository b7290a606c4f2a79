using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using JalveVex.Common;
using JalveVex.ILOMD;
using QWhale.Editor;
using QWhale.Syntax.Lexer;

namespace JalveVex.Windows.Forms
{
	/// <summary>The editor's document as the plug-ins write and load it.</summary>
	public interface ISyntaxDocument
	{
		bool ReadOnly { get; set; }
		string Text { get; set; }
		void AppendText(string text);
		void LoadFile(string path, RichTextBoxStreamType fileType);
	}

	/// <summary>
	/// A document window of source text: the code editor, written to as IILOMessages, serving
	/// itself as ISyntaxDocument; AssociatedMember is the browser node whose code it shows. Work
	/// that comes from another thread is handed to the editor's thread.
	/// </summary>
	public class SyntaxDocument : SyntaxEdit, ISyntaxDocument, ISourceWindow
	{
		/// <summary>The syntax settings all documents share.</summary>
		public class SyntaxSettings
		{
			private OutlineOptions outlineOptions;

			public OutlineOptions OutlineOptions
			{
				get { return outlineOptions; }
				set { outlineOptions = value; }
			}
		}

		public static readonly SyntaxSettings GlobalSyntaxSettings = new SyntaxSettings();

		private readonly IServiceProvider serviceProvider;
		private object associatedMember;

		public SyntaxDocument(IServiceProvider serviceProvider)
		{
			this.serviceProvider = serviceProvider;
			ReadOnly = true;
		}

		public object AssociatedMember
		{
			get { return associatedMember; }
			set { associatedMember = value; }
		}

		public override string Text
		{
			get { return base.Text; }
			set { OnOwnThread(delegate { base.Text = value; }); }
		}

		public new bool ReadOnly
		{
			get { return base.ReadOnly; }
			set { OnOwnThread(delegate { base.ReadOnly = value; }); }
		}

		public new void AppendText(string text)
		{
			OnOwnThread(delegate { base.AppendText(text); });
		}

		public void LoadFile(string path, RichTextBoxStreamType fileType)
		{
			Text = File.ReadAllText(path);
		}

		public void AttachLexer(ILexer lexer)
		{
			Lexer = lexer;
		}

		/// <summary>
		/// The colour text of the given syntax kind is shown in.
		/// </summary>
		public static Color LexColor(SyntaxId id)
		{
			switch (id)
			{
				case SyntaxId.reswords:
				case SyntaxId.directives:
					return Color.Blue;
				case SyntaxId.strings:
				case SyntaxId.XmlValue:
					return Color.Maroon;
				case SyntaxId.comments:
					return Color.Green;
				case SyntaxId.numbers:
				case SyntaxId.Type:
				case SyntaxId.XmlAttribute:
					return Color.Teal;
				default:
					return Color.Black;
			}
		}

		private void OnOwnThread(MethodInvoker action)
		{
			if (InvokeRequired)
				Invoke(action);
			else
				action();
		}

		public void AddLine(string msg)
		{
			Add(msg + Environment.NewLine);
		}

		public void Add(string msg)
		{
			AppendText(msg);
		}

		public void AddFormatted(string msg, SyntaxId id)
		{
			Add(msg);
		}

		public void AddFormatted(string msg, Color color)
		{
			Add(msg);
		}

		public void Activate()
		{
			OnOwnThread(delegate { Focus(); });
		}

		public void Clear()
		{
			Text = string.Empty;
		}

		public bool IsRtf
		{
			get { return false; }
		}

		public void BeginUpdate()
		{
		}

		public void EndUpdate()
		{
		}

		public object GetService(Type serviceType)
		{
			return serviceType.IsInstanceOfType(this) ? this : serviceProvider != null ? serviceProvider.GetService(serviceType) : null;
		}
	}
}
