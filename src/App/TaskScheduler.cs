using System;
using System.Collections;
using System.Threading;
using JalveVex.ILOMD;

namespace App
{
	/// <summary>
	/// Runs the plug-ins' tasks one after another on a worker thread of the priority each asks
	/// for; the status line shows the running task's caption, and a task's failure goes to the
	/// messages pane.
	/// </summary>
	internal class TaskScheduler : ITaskScheduler
	{
		private readonly IUserInterface ui;
		private readonly Queue queue = new Queue();
		private Thread worker;

		public TaskScheduler(IUserInterface ui)
		{
			this.ui = ui;
		}

		public void QueueTask(ProgressTask task, ThreadPriority priority)
		{
			lock (queue)
			{
				queue.Enqueue(new object[] { task, priority });
				if (worker == null)
				{
					worker = new Thread(RunQueue);
					worker.IsBackground = true;
					worker.Start();
				}
			}
		}

		private void RunQueue()
		{
			while (true)
			{
				object[] entry;
				lock (queue)
				{
					if (queue.Count == 0)
					{
						worker = null;
						return;
					}
					entry = (object[])queue.Dequeue();
				}
				ProgressTask task = (ProgressTask)entry[0];
				Thread.CurrentThread.Priority = (ThreadPriority)entry[1];
				ui.SetStatus(task.Caption);
				try
				{
					task.Run();
				}
				catch (Exception ex)
				{
					ui.AddMessage(task.Caption + ": " + ex.Message);
				}
				ui.SetStatus(string.Empty);
			}
		}
	}
}
