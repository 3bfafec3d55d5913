/*
 * Defines a message-only exception type nested inside the Exceptions class.
 */
using System;

namespace Dravobex.ContentCentral.WebUI.Base
{
	public class Exceptions
	{
		public class CPLicenseException : Exception
		{
			public CPLicenseException(string message)
				: base(message)
			{
			}
		}
	}
}
