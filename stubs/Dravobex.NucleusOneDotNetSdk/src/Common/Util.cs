// Stand-in for the cloud service SDK's Common.Util: the app that model objects restored in this scope belong to.
using System;

namespace Dravobex.NucleusOneDotNetSdk.Common
{
	public static class Util
	{
		[ThreadStatic]
		private static NucleusOneApp _appInScope;

		/// <summary>The app set by the innermost DefineN1AppInScope on this thread, or null.</summary>
		public static NucleusOneApp AppInScope => _appInScope;

		/// <summary>Runs <paramref name="action"/> with <paramref name="app"/> as the app in scope and returns its result.</summary>
		public static T DefineN1AppInScope<T>(NucleusOneApp app, Func<T> action)
		{
			NucleusOneApp previous = _appInScope;
			_appInScope = app;
			try
			{
				return action();
			}
			finally
			{
				_appInScope = previous;
			}
		}
	}
}
