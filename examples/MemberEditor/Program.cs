using System;
using System.Drawing;
using System.Windows.Forms;

using JalveVex.Windows.Forms;

// MemberEditorForm is the form a property-grid editor drops down to pick a type or member. Here
// it opens on the assemblies named on the command line; close it and the picked member prints as
// its serialized name and assembly.
static class Program
{
	[STAThread]
	static void Main(string[] args)
	{
		Application.EnableVisualStyles();
		using (MemberEditorForm form = new MemberEditorForm())
		{
			form.Form_Init(new object[] { null, args }, null);
			form.Text = "Pick a member";
			form.ClientSize = new Size(480, 560);
			form.ShowDialog();
			string[] picked = form.Value as string[];
			Console.WriteLine(picked != null ? picked[0] + " in " + picked[1] : "nothing picked");
		}
	}
}
