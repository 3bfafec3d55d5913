using System;

namespace Dravobex.ContentCentral.CaptureService.JobProcessors
{
	/// <summary>
	/// A path named by an XML descriptor cannot be used (invalid characters or not a file path).
	/// </summary>
	public class InvalidPathException : Exception
	{
		public InvalidPathException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
