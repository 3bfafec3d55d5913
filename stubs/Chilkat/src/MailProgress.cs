// Stand-in internals for Chilkat's progress events: MailKit transfer progress raised as OnPercentDone, whose
// Abort cancels the transfer.
using System;
using System.IO;
using System.Threading;
using MailKit;
using MimeKit;

namespace Chilkat
{
    internal sealed class MailProgress : ITransferProgress
    {
        private readonly object sender;
        private readonly EventHandler<PercentDoneEventArgs> handler;
        private readonly CancellationTokenSource cancel = new CancellationTokenSource();
        private int lastPercent = -1;

        internal MailProgress(object sender, bool enableEvents, EventHandler<PercentDoneEventArgs> handler)
        {
            this.sender = sender;
            this.handler = enableEvents ? handler : null;
        }

        internal CancellationToken Token
        {
            get { return cancel.Token; }
        }

        /// <summary>Raises 100% at the end of a transfer that reports no size.</summary>
        internal void Done()
        {
            Report(100);
        }

        public void Report(long bytesTransferred, long totalSize)
        {
            if (totalSize > 0)
                Report((int)(bytesTransferred * 100 / totalSize));
        }

        public void Report(long bytesTransferred)
        {
        }

        private void Report(int percent)
        {
            if (handler == null || percent == lastPercent)
                return;
            lastPercent = percent;
            PercentDoneEventArgs args = new PercentDoneEventArgs(percent);
            handler(sender, args);
            if (args.Abort)
                cancel.Cancel();
        }

        /// <summary>Turns header lines into a message without a body.</summary>
        internal static MimeMessage FromHeaders(HeaderList headers)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                headers.WriteTo(stream);
                stream.WriteByte((byte)'\r');
                stream.WriteByte((byte)'\n');
                stream.Position = 0;
                return MimeMessage.Load(stream);
            }
        }
    }
}
