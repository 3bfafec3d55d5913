using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Microsoft.Win32.SafeHandles;

namespace Dravobex.ContentCentral.CaptureService.JobProcessors
{
	/// <summary>
	/// The process and job-object calls the image splitter makes around CCImageSplitter.exe, kept in
	/// their Win32 shape but carried out with System.Diagnostics.Process so they also run where
	/// there is no Win32 (Mono). Handles are keys into a table of this class: a process and its
	/// main thread share one entry, and a job is the list of processes assigned to it. A process
	/// created suspended is started by ResumeThread; closing a job handle ends the processes still
	/// in the job (kill on close).
	/// </summary>
	internal static class NativeMethods
	{
		internal const short SW_HIDE = 0;
		internal const uint NORMAL_PRIORITY_CLASS = 0x00000020;
		internal const uint CREATE_SUSPENDED = 0x00000004;
		private const uint STILL_ACTIVE = 259;

		internal struct STARTUPINFO
		{
			public uint cb;
			public short wShowWindow;
		}

		internal struct PROCESS_INFORMATION
		{
			public IntPtr hProcess;
			public IntPtr hThread;
		}

		private sealed class ProcessEntry
		{
			internal readonly object Sync = new object();
			internal readonly ManualResetEvent Exited = new ManualResetEvent(false);
			internal Process Process;
			internal bool Started;
			internal uint? ExitCode;
			internal int OpenHandles;
		}

		private sealed class JobEntry
		{
			internal readonly List<ProcessEntry> Processes = new List<ProcessEntry>();
		}

		private static readonly Dictionary<IntPtr, object> Handles = new Dictionary<IntPtr, object>();
		private static long _lastHandle;

		private static IntPtr AddHandle(object entry)
		{
			IntPtr handle = new IntPtr(Interlocked.Increment(ref _lastHandle));
			lock (Handles)
			{
				Handles.Add(handle, entry);
			}
			return handle;
		}

		private static T Get<T>(IntPtr handle) where T : class
		{
			object entry;
			lock (Handles)
			{
				Handles.TryGetValue(handle, out entry);
			}
			return entry as T;
		}

		/// <summary>
		/// Returns false, as Win32 does, when the program file does not exist or cannot be started.
		/// </summary>
		internal static bool CreateProcess(string lpApplicationName, string lpCommandLine, IntPtr lpProcessAttributes, IntPtr lpThreadAttributes, bool bInheritHandles, uint dwCreationFlags, IntPtr lpEnvironment, string lpCurrentDirectory, ref STARTUPINFO lpStartupInfo, out PROCESS_INFORMATION lpProcessInformation)
		{
			lpProcessInformation = new PROCESS_INFORMATION();
			if (!File.Exists(lpApplicationName))
				return false;

			ProcessStartInfo startInfo = new ProcessStartInfo(lpApplicationName, (lpCommandLine ?? "").Trim());
			startInfo.UseShellExecute = false;
			startInfo.CreateNoWindow = lpStartupInfo.wShowWindow == SW_HIDE;
			if (lpCurrentDirectory != null)
				startInfo.WorkingDirectory = lpCurrentDirectory;

			ProcessEntry entry = new ProcessEntry();
			entry.Process = new Process { StartInfo = startInfo, EnableRaisingEvents = true };
			entry.Process.Exited += (sender, e) => entry.Exited.Set();

			if ((dwCreationFlags & CREATE_SUSPENDED) == 0 && !Start(entry))
				return false;

			entry.OpenHandles = 2;
			lpProcessInformation.hProcess = AddHandle(entry);
			lpProcessInformation.hThread = AddHandle(entry);
			return true;
		}

		private static bool Start(ProcessEntry entry)
		{
			lock (entry.Sync)
			{
				if (entry.Started || entry.ExitCode.HasValue)
					return false;
				try
				{
					entry.Process.Start();
				}
				catch (Exception)
				{
					return false;
				}
				entry.Started = true;
				return true;
			}
		}

		/// <summary>
		/// Starts a process created suspended. Returns the previous suspend count (1), or
		/// uint.MaxValue on failure.
		/// </summary>
		internal static uint ResumeThread(IntPtr hThread)
		{
			ProcessEntry entry = Get<ProcessEntry>(hThread);
			if (entry == null || !Start(entry))
				return uint.MaxValue;
			return 1;
		}

		internal static bool TerminateProcess(IntPtr hProcess, uint uExitCode)
		{
			ProcessEntry entry = Get<ProcessEntry>(hProcess);
			return entry != null && Terminate(entry, uExitCode);
		}

		private static bool Terminate(ProcessEntry entry, uint exitCode)
		{
			lock (entry.Sync)
			{
				if (!entry.Started)
				{
					// A suspended process never ran; it ends with the given exit code.
					if (!entry.ExitCode.HasValue)
					{
						entry.ExitCode = exitCode;
						entry.Exited.Set();
					}
					return true;
				}
				try
				{
					if (!entry.Process.HasExited)
					{
						entry.ExitCode = exitCode;
						entry.Process.Kill();
					}
					return true;
				}
				catch (Exception)
				{
					return entry.Process.HasExited;
				}
			}
		}

		internal static bool GetExitCodeProcess(IntPtr hProcess, out uint lpExitCode)
		{
			lpExitCode = 0;
			ProcessEntry entry = Get<ProcessEntry>(hProcess);
			if (entry == null)
				return false;
			lock (entry.Sync)
			{
				if (entry.Started && entry.Process.HasExited)
					lpExitCode = entry.ExitCode ?? (uint)entry.Process.ExitCode;
				else
					lpExitCode = entry.ExitCode ?? STILL_ACTIVE;
			}
			return true;
		}

		/// <summary>
		/// A job whose processes are ended when its handle is closed.
		/// </summary>
		internal static IntPtr CreateKillOnCloseJob()
		{
			return AddHandle(new JobEntry());
		}

		internal static bool AssignProcessToJobObject(IntPtr hJob, IntPtr hProcess)
		{
			JobEntry job = Get<JobEntry>(hJob);
			ProcessEntry entry = Get<ProcessEntry>(hProcess);
			if (job == null || entry == null)
				return false;
			lock (job.Processes)
			{
				job.Processes.Add(entry);
			}
			return true;
		}

		internal static bool TerminateJobObject(IntPtr hJob, uint uExitCode)
		{
			JobEntry job = Get<JobEntry>(hJob);
			if (job == null)
				return false;
			bool terminated = true;
			foreach (ProcessEntry entry in JobProcesses(job))
			{
				terminated &= Terminate(entry, uExitCode);
			}
			return terminated;
		}

		/// <summary>
		/// True when no process of the job is still running (or still waiting to be resumed).
		/// </summary>
		internal static bool IsJobEmpty(IntPtr hJob)
		{
			JobEntry job = Get<JobEntry>(hJob);
			if (job == null)
				return true;
			foreach (ProcessEntry entry in JobProcesses(job))
			{
				if (!entry.Exited.WaitOne(0))
					return false;
			}
			return true;
		}

		private static List<ProcessEntry> JobProcesses(JobEntry job)
		{
			lock (job.Processes)
			{
				return new List<ProcessEntry>(job.Processes);
			}
		}

		internal static bool CloseHandle(IntPtr hObject)
		{
			object entry;
			lock (Handles)
			{
				if (!Handles.TryGetValue(hObject, out entry))
					return false;
				Handles.Remove(hObject);
			}
			JobEntry job = entry as JobEntry;
			if (job != null)
			{
				foreach (ProcessEntry member in JobProcesses(job))
				{
					Terminate(member, 0);
				}
			}
			// The Process object is released with the last of the process and thread handles.
			ProcessEntry process = entry as ProcessEntry;
			if (process != null && Interlocked.Decrement(ref process.OpenHandles) == 0)
			{
				process.Process.Dispose();
			}
			return true;
		}

		/// <summary>
		/// Signalled when the process has exited, or was ended before it was resumed.
		/// </summary>
		internal sealed class ProcessWaitHandle : WaitHandle
		{
			internal ProcessWaitHandle(IntPtr hProcess)
			{
				ProcessEntry entry = Get<ProcessEntry>(hProcess);
				if (entry == null)
					throw new ArgumentException("Not a process handle.", "hProcess");
				this.SafeWaitHandle = new SafeWaitHandle(entry.Exited.SafeWaitHandle.DangerousGetHandle(), false);
			}
		}
	}
}
