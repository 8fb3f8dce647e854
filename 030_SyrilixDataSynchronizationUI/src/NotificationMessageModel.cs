/*
 * Wraps a status message for display: the constructor stores the text and status, then builds a
 * hidden view-log command whose action raises ShowLog, and Color derives a text colour from the
 * status.
 */
using System;
using System.Drawing;
using Syrilix.UI.Common;

namespace Syrilix.Data.Synchronization.UI
{
	public class NotificationMessageModel
	{
		public NotificationMessageModel(string message, MessageProgressStatus messageProgressStatus)
		{
			Message = message;
			ProgressStatus = messageProgressStatus;
			CreateCommand();
		}

		public ICommand ViewLogCommand { get; private set; }

		public string Message { get; private set; }

		public MessageProgressStatus ProgressStatus { get; private set; }

		/// <summary>
		/// Failure and PartialSuccess both map to DarkRed; any status not listed here falls back to
		/// Black.
		/// </summary>
		public Color Color
		{
			get
			{
				switch (ProgressStatus)
				{
					case MessageProgressStatus.Failure:
						return Color.DarkRed;

					case MessageProgressStatus.Warn:
						return Color.DarkGoldenrod;

					case MessageProgressStatus.PartialSuccess:
						return Color.DarkRed;

					case MessageProgressStatus.Success:
						return Color.DarkGreen;

					default:
						return Color.Black;
				}
			}
		}

		public event EventHandler ShowLog;

		private void CreateCommand()
		{
			// ShowLog is read only when the command runs, so handlers attached after construction
			// are still reached; with no handler the action does nothing.
			ViewLogCommand = new Command("Please view log for details.", "Click here to see log for current execution", () =>
			{
				ShowLog?.Invoke(this, new EventArgs());
			});

			ViewLogCommand.IsVisible = false;
		}

		public override string ToString()
		{
			return $"{ProgressStatus}: {Message}";
		}
	}
}
