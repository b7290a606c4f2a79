using System;
using System.Text;

namespace Core
{
	internal static class ExceptionHelper
	{
		/// <summary>The stack trace of an exception and of each inner exception after it.</summary>
		public static string GetStackTrace(Exception ex)
		{
			StringBuilder text = new StringBuilder(ex.StackTrace);
			for (Exception inner = ex.InnerException; inner != null; inner = inner.InnerException)
				text.AppendLine().Append(inner.GetType().FullName).Append(": ").Append(inner.Message).AppendLine().Append(inner.StackTrace);
			return text.ToString();
		}
	}
}
