using System;
using System.Windows.Forms;

namespace App
{
	/// <summary>A tool window's Id, by which the host shows and hides it.</summary>
	public interface IGuidProvider
	{
		Guid Id { get; }
	}

	/// <summary>The host's tool windows.</summary>
	public interface INotificationService
	{
		void Hide(Guid id);
	}

	/// <summary>What the find panel tells the user.</summary>
	internal static class UiFeedback
	{
		internal const string NotFoundMessage = "The search text was not found.";

		/// <summary>Shows the message; a test may put another display in its place.</summary>
		internal static Action<string> Display = delegate(string text) { MessageBox.Show(text, "Find", MessageBoxButtons.OK, MessageBoxIcon.Information); };

		internal static void ShowMessage(string text)
		{
			Display(text);
		}
	}

	internal static partial class ResourceLookup
	{
		internal static object GetFindWindowGuid() { return "6b1f0e52-3c7a-4d15-9e2b-8a40c7d3f1a6"; }
	}
}
