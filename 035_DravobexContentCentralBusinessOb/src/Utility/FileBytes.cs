using System;
using System.IO;

namespace Dravobex.ContentCentral.BusinessObjects.Utility
{
	/// <summary>
	/// Helpers for reading a file or stream into a single byte array without
	/// silently truncating it.
	///
	/// <see cref="Stream.Read"/> is allowed to return fewer bytes than it was
	/// asked for, and a plain one-shot read would then keep the untouched
	/// tail of the array as zeros and treat it as the whole file.
	/// </summary>
	public static class FileBytes
	{
		/// <summary>Read a file fully into a byte array.</summary>
		public static byte[] ReadAll(string path)
		{
			if (path == null)
				throw new ArgumentNullException("path");

			// FileShare.Read lets other readers open the file but blocks writers while it is read.
			using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
				return ReadAll(stream, path);
		}

		/// <summary>
		/// Read a stream fully into a byte array.
		///
		/// The read loop runs until the array is full or <c>Read</c> returns
		/// zero. If the final total does not match what was expected, an
		/// exception is thrown rather than returning a silently truncated array.
		/// </summary>
		public static byte[] ReadAll(Stream stream, string description = null)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");

			if (!stream.CanSeek)
				return ReadAllUnseekable(stream);

			// Only the bytes from the current position onward are read. A stream already at its
			// end yields an empty array.
			long remaining = stream.Length - stream.Position;
			// Arrays are indexed by int, so anything past 2,147,483,647 bytes cannot fit.
			if (remaining > int.MaxValue)
			{
				throw new IOException(string.Format(
					"{0} is {1:N0} bytes, which cannot be read into a single byte array " +
					"(the limit is {2:N0}). Process it as a stream instead.",
					description ?? "The stream", remaining, int.MaxValue));
			}

			byte[] bytes = new byte[remaining];

			int total = 0;
			while (total < bytes.Length)
			{
				int read = stream.Read(bytes, total, bytes.Length - total);
				if (read <= 0)
					break;
				total += read;
			}

			// A short total is never an accurate picture of the file; fail
			// loudly so a truncated array is not returned.
			if (total != bytes.Length)
			{
				throw new IOException(string.Format(
					"{0} ended after {1:N0} of {2:N0} expected bytes. The file may have " +
					"been truncated or modified while it was being read.",
					description ?? "The stream", total, bytes.Length));
			}

			return bytes;
		}

		/// <summary>
		/// A non-seekable stream has no known length, so no truncation check is possible here. The
		/// result is whatever CopyTo delivers.
		/// </summary>
		private static byte[] ReadAllUnseekable(Stream stream)
		{
			using (MemoryStream buffer = new MemoryStream())
			{
				stream.CopyTo(buffer);
				return buffer.ToArray();
			}
		}
	}
}
