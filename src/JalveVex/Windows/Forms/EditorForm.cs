using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace JalveVex.Windows.Forms
{
	/// <summary>
	/// Base of the drop-down forms that property-grid editors show: Form_Init gets the edited
	/// value and the editor service; Value is what the form leaves as the new value.
	/// </summary>
	public class EditorForm : Form
	{
		private object editedValue;
		private IWindowsFormsEditorService service;

		public EditorForm()
		{
			FormBorderStyle = FormBorderStyle.SizableToolWindow;
			ShowInTaskbar = false;
		}

		public object Value { get; set; }

		public IWindowsFormsEditorService EditorService
		{
			get { return service; }
		}

		public virtual void Form_Init(object value, IWindowsFormsEditorService svc)
		{
			editedValue = value;
			service = svc;
			Value = value;
		}

		/// <summary>The value the form was started on.</summary>
		protected object GetValueAsArray()
		{
			return editedValue;
		}

		/// <summary>Makes the current part of the edited value the form's value.</summary>
		protected void SetValueFromArray(object value)
		{
			Value = value;
		}
	}
}
