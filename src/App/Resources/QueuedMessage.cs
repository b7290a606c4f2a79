/*
 * Pairs a Step level with text for a queued message.
 */
using JalveVex.ILOMD;

namespace App.Resources
{
	public struct QueuedMessage
	{
		public Step Level;
		public string Text;

		public QueuedMessage(Step level, string text)
		{
			Level = level;
			Text = text;
		}
	}
}
