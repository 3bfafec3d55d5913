using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.Win32.SafeHandles;

namespace Dravobex.ContentCentral.BusinessObjects
{
    /// <summary>
    /// A database transaction (a <see cref="DatabaseTransactionScope"/>) whose file moves follow its
    /// outcome. Without a journal a file is moved at once and moved back when the transaction does not
    /// commit; with a <see cref="DocumentTransferFileJournal"/> the move is staged in the journal, whose
    /// owner finishes it. Actions registered with AfterCommit run only once the transaction has committed.
    /// </summary>
    public sealed class DocumentMoveTransaction : IDisposable
    {
        private readonly DocumentMoveTransaction parent;
        private readonly DocumentTransferFileJournal journal;
        private readonly DatabaseTransactionScope scope;
        private readonly List<KeyValuePair<string, string>> movedFiles = new List<KeyValuePair<string, string>>();
        private readonly List<Action> afterCommit = new List<Action>();
        private bool completed;
        private bool doomed;
        private bool disposed;

        public DocumentMoveTransaction()
            : this((DocumentTransferFileJournal)null)
        {
        }

        public DocumentMoveTransaction(DocumentTransferFileJournal files)
        {
            this.journal = files;
            this.scope = new DatabaseTransactionScope();
        }

        /// <summary>
        /// A part of the owner's transaction: its files and after-commit actions go to the owner, and
        /// disposing it without Complete makes the whole transaction roll back.
        /// </summary>
        private DocumentMoveTransaction(DocumentMoveTransaction owner)
        {
            owner.AssertWritable();
            this.parent = owner;
            this.scope = new DatabaseTransactionScope();
        }

        /// <summary>
        /// The transaction a move runs in: a part of the caller's transaction when one is given,
        /// otherwise a transaction of its own.
        /// </summary>
        public static DocumentMoveTransaction ForMove(DocumentMoveTransaction owner)
        {
            return owner == null ? new DocumentMoveTransaction() : new DocumentMoveTransaction(owner);
        }

        /// <summary>
        /// Runs the action after the owner commits, or at once when there is no owner.
        /// </summary>
        public static void AfterCommit(DocumentMoveTransaction owner, Action action)
        {
            if (owner == null)
            {
                action();
            }
            else
            {
                owner.AfterCommit(action);
            }
        }

        public void AfterCommit(Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            if (this.parent != null)
            {
                this.parent.AfterCommit(action);
                return;
            }
            this.AssertWritable();
            this.afterCommit.Add(action);
        }

        /// <summary>
        /// Throws once the transaction has been completed or disposed.
        /// </summary>
        public void AssertWritable()
        {
            if (this.disposed || this.completed)
            {
                throw new InvalidOperationException("The document move transaction is no longer open.");
            }
            if (this.parent != null)
            {
                this.parent.AssertWritable();
            }
        }

        public void MoveFile(string source, string destination)
        {
            this.AssertWritable();
            if (this.parent != null)
            {
                this.parent.MoveFile(source, destination);
            }
            else if (this.journal != null)
            {
                this.journal.Stage(source, destination, true);
            }
            else
            {
                File.Move(source, destination);
                this.movedFiles.Add(new KeyValuePair<string, string>(source, destination));
            }
        }

        public void Complete()
        {
            this.AssertWritable();
            this.completed = true;
            this.scope.Complete();
        }

        /// <summary>
        /// Ends the database transaction. When it did not commit, the moved files go back in reverse
        /// order; when the commit itself fails the files stay where they are, because the outcome is
        /// unknown. After a commit the registered actions run, each failure only logged.
        /// </summary>
        public void Dispose()
        {
            if (this.disposed)
            {
                return;
            }
            this.disposed = true;

            if (this.parent != null)
            {
                if (!this.completed)
                {
                    this.parent.doomed = true;
                }
                this.scope.Dispose();
                return;
            }

            bool commit = this.completed && !this.doomed;
            try
            {
                this.scope.Dispose();
            }
            catch
            {
                if (!commit)
                {
                    this.MoveFilesBack();
                }
                throw;
            }

            if (!commit)
            {
                this.MoveFilesBack();
                return;
            }

            foreach (Action action in this.afterCommit)
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    LogHelper.Log(ex, System.Diagnostics.TraceEventType.Warning);
                }
            }
        }

        private void MoveFilesBack()
        {
            for (int i = this.movedFiles.Count - 1; i >= 0; i--)
            {
                File.Move(this.movedFiles[i].Value, this.movedFiles[i].Key);
            }
            this.movedFiles.Clear();
        }

        /// <summary>
        /// Identifies the open file itself rather than its path or content: the volume and file index
        /// on Windows, the device and inode elsewhere. It survives a rename and tells the file from
        /// another one created later at the same path.
        /// </summary>
        internal static string TransferFileIdentity(FileStream file)
        {
            SafeFileHandle handle = file.SafeFileHandle;
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                byte[] status = new byte[256];
                if (fstat(handle.DangerousGetHandle().ToInt32(), status) != 0)
                {
                    throw new IOException("The transfer file could not be identified.", Marshal.GetLastWin32Error());
                }
                return string.Format("{0:x}-{1:x}", BitConverter.ToUInt64(status, 0), BitConverter.ToUInt64(status, 8));
            }

            ByHandleFileInformation info;
            if (!GetFileInformationByHandle(handle, out info))
            {
                throw new IOException("The transfer file could not be identified.", Marshal.GetHRForLastWin32Error());
            }
            return string.Format("{0:x8}-{1:x8}{2:x8}", info.VolumeSerialNumber, info.FileIndexHigh, info.FileIndexLow);
        }

        /// <summary>
        /// Deletes the file at path only when it is the one with the expected identity. A missing file
        /// counts as done; a different file is left alone and counts as done only when mismatchIsSafe.
        /// </summary>
        internal static bool DeleteTransferFile(string path, string expectedIdentity, bool mismatchIsSafe)
        {
            try
            {
                using (var file = new FileStream(path, FileMode.Open, FileAccess.Read,
                    FileShare.ReadWrite | FileShare.Delete))
                {
                    if (expectedIdentity == null ||
                        !string.Equals(TransferFileIdentity(file), expectedIdentity, StringComparison.Ordinal))
                    {
                        return mismatchIsSafe;
                    }
                    File.Delete(path);
                }
                return true;
            }
            catch (FileNotFoundException)
            {
                return true;
            }
            catch (DirectoryNotFoundException)
            {
                return true;
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct ByHandleFileInformation
        {
            public uint FileAttributes;
            public System.Runtime.InteropServices.ComTypes.FILETIME CreationTime;
            public System.Runtime.InteropServices.ComTypes.FILETIME LastAccessTime;
            public System.Runtime.InteropServices.ComTypes.FILETIME LastWriteTime;
            public uint VolumeSerialNumber;
            public uint FileSizeHigh;
            public uint FileSizeLow;
            public uint NumberOfLinks;
            public uint FileIndexHigh;
            public uint FileIndexLow;
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool GetFileInformationByHandle(SafeFileHandle file, out ByHandleFileInformation information);

        [DllImport("libc", SetLastError = true)]
        private static extern int fstat(int fd, byte[] status);
    }
}
