using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Dravobex.ContentCentral.ContentDirector.Domain
{
	/// <summary>
	/// Opens local documents with the program the system associates with them and watches each file's
	/// last write time. A change raises the item's LastWriteTimeChanged on a worker thread; the handler
	/// may wait for the user, and further changes are reported only after it returns. An item whose
	/// handler clears ContinueMonitoring is no longer watched.
	/// </summary>
	public class MonitoringDocumentLauncher
	{
		public const int PollIntervalMilliseconds = 1000;

		private readonly List<LaunchItem> _items = new List<LaunchItem>();
		private Timer _timer;
		private int _polling;

		public void Add(LaunchItem item, bool launch)
		{
			lock(_items) {
				// One item per document: a new one replaces the one already watched.
				Remove(item);
				item.LastWriteTimeUtc = File.GetLastWriteTimeUtc(item.LocalDocument.LocalFilePath);
				_items.Add(item);
				if(_timer == null) {
					_timer = new Timer(Poll, null, PollIntervalMilliseconds, PollIntervalMilliseconds);
				}
			}
			if(launch) {
				Process.Start(new ProcessStartInfo(item.LocalDocument.LocalFilePath) { UseShellExecute = true });
			}
		}

		/// <summary>
		/// Stops watching the item of the same document (user and major version id). Returns the item
		/// that was watched, or null.
		/// </summary>
		public LaunchItem Remove(LaunchItem item)
		{
			lock(_items) {
				LaunchItem found = _items.Find(i => i.LocalDocument.UserId == item.LocalDocument.UserId &&
					i.LocalDocument.DocumentMajorId == item.LocalDocument.DocumentMajorId);
				if(found != null) {
					_items.Remove(found);
				}
				return found;
			}
		}

		/// <summary>
		/// Stops watching the document whose local file has this path. Returns the item that was
		/// watched, or null.
		/// </summary>
		public LaunchItem Remove(string documentName)
		{
			if(string.IsNullOrEmpty(documentName)) {
				return null;
			}
			lock(_items) {
				LaunchItem found = _items.Find(i => string.Compare(Path.GetFullPath(i.LocalDocument.LocalFilePath),
					Path.GetFullPath(documentName), StringComparison.InvariantCultureIgnoreCase) == 0);
				if(found != null) {
					_items.Remove(found);
				}
				return found;
			}
		}

		public void Clear()
		{
			lock(_items) {
				_items.Clear();
			}
		}

		private void Poll(object state)
		{
			// A handler still waiting for the user holds off the next poll.
			if(Interlocked.Exchange(ref _polling, 1) == 1) {
				return;
			}
			try {
				LaunchItem[] items;
				lock(_items) {
					items = _items.ToArray();
				}
				foreach(LaunchItem item in items) {
					string path = item.LocalDocument.LocalFilePath;
					if(!File.Exists(path)) {
						continue;
					}
					DateTime lastWriteTimeUtc = File.GetLastWriteTimeUtc(path);
					if(lastWriteTimeUtc == item.LastWriteTimeUtc) {
						continue;
					}
					item.LastWriteTimeUtc = lastWriteTimeUtc;
					var e = new LastWriteTimeChangedEventArgs(lastWriteTimeUtc);
					item.OnLastWriteTimeChanged(e);
					if(!e.ContinueMonitoring) {
						lock(_items) {
							_items.Remove(item);
						}
					}
				}
			}
			catch(Exception error) {
				Program.WriteLogEntry(error, EventLogEntryType.Error);
			}
			finally {
				Interlocked.Exchange(ref _polling, 0);
			}
		}

		public class LaunchItem
		{
			public LaunchItem(LocalDocument localDocument)
			{
				LocalDocument = localDocument;
			}

			public event EventHandler<LastWriteTimeChangedEventArgs> LastWriteTimeChanged;

			public LocalDocument LocalDocument { get; private set; }

			internal DateTime LastWriteTimeUtc { get; set; }

			internal void OnLastWriteTimeChanged(LastWriteTimeChangedEventArgs e)
			{
				var handler = LastWriteTimeChanged;
				if(handler != null) {
					handler(this, e);
				}
			}
		}

		public class LastWriteTimeChangedEventArgs : EventArgs
		{
			public LastWriteTimeChangedEventArgs(DateTime lastWriteTimeUtc)
			{
				LastWriteTimeUtc = lastWriteTimeUtc;
				ContinueMonitoring = true;
			}

			public DateTime LastWriteTimeUtc { get; private set; }

			/// <summary>
			/// Set false by the handler when the document is done with.
			/// </summary>
			public bool ContinueMonitoring { get; set; }
		}
	}
}
