using System;

namespace Dravobex.Ocr
{
    /// <summary>
    /// A general type for the purpose of allowing the rest of the library to catch one kind of exception that's more
    /// specific to OCR or Imaging tasks than .NET's general Exceptions.
    /// </summary>
    [Serializable]
    public sealed class OperationFailedException : Exception
    {
        private OperationFailedException() { }

        internal OperationFailedException(string message) : base(message) { }

        internal OperationFailedException(string message, Exception inner) : base(message, inner) { }

        internal OperationFailedException(Exception inner) : base(inner.Message, inner) { }
    }
}
