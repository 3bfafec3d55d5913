/*
 * Holds a process-wide flag that Init sets once; repeat calls return early.
 */
using System;

namespace Dravobex.ContentCentral.WebUI.Base
{
	public static class GlobalSession
	{
		public static Boolean IsInitialized;

		public static void Init()
		{
			if (IsInitialized)
			{
				return;
			}

			IsInitialized = true;
		}
	}
}
