using System;
using App.Resources;
using JalveVex.ILOMD.Options;

namespace App
{
	/// <summary>The project the user works on, and where a member is shown to the user.</summary>
	internal interface IProjectProvider
	{
		Project GetProject();

		void ShowMember(TableEntry member);
	}

	/// <summary>What the host gives its tool windows: its settings and options, and its log.</summary>
	internal interface IHostContext
	{
		object GetSettings();

		object GetOptions();

		void Log(string message);

		void LogException(Exception ex);
	}
}
