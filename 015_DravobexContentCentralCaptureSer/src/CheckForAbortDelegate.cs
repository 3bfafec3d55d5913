namespace Dravobex.ContentCentral.CaptureService.JobProcessors
{
	/// <summary>
	/// Asked between steps of a capture run; true means the service is stopping (or pausing) and
	/// the current step should return.
	/// </summary>
	public delegate bool CheckForAbortDelegate();
}
