using System;
using System.Collections.Generic;
using System.IO;

namespace Dravobex.ContentCentral.CaptureService.JobProcessors
{
	/// <summary>
	/// Orders files and folders by last write time (UTC), oldest first, so items are imported in
	/// the order they were written.
	/// </summary>
	public class FileSystemInfoLastWriteTimeComparer : IComparer<FileSystemInfo>
	{
		public static readonly FileSystemInfoLastWriteTimeComparer Default = new FileSystemInfoLastWriteTimeComparer();

		public int Compare(FileSystemInfo x, FileSystemInfo y)
		{
			return DateTime.Compare(x.LastWriteTimeUtc, y.LastWriteTimeUtc);
		}
	}
}
