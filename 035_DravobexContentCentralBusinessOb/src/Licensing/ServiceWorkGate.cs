/*
 * Decides on each call whether a service should do work, based on LicenseGate.MayRunCached, and
 * logs only when the answer changes. Two flags are shared under _lock: the last result, and
 * whether the license state could not be read. A read failure returns false and logs a warning
 * once, until a later read succeeds; that success logs a single recovery message. Exceptions
 * judged fatal are rethrown. Logging happens outside the lock, and errors from the logger are
 * swallowed unless they are process-fatal.
 */
using System;
using System.Diagnostics;
using System.Globalization;

namespace Dravobex.ContentCentral.BusinessObjects.Licensing
{
    public sealed class ServiceWorkGate
    {
        private readonly string _serviceName;
        private readonly Action<string, string> _log;
        private readonly object _lock = new object();
        /// <summary>
        /// Starts as true, so a first call that reads true logs nothing, while a first call that
        /// reads false logs the "invalid" warning.
        /// </summary>
        private bool _previousResult = true;
        /// <summary>
        /// Set on the first failed read and cleared on the next successful one, so a run of
        /// failures logs only one warning.
        /// </summary>
        private bool _licenseStateUnavailable;

        /// <summary>
        /// The log callback is optional and receives a level ("info" or "warn") and a message.
        /// </summary>
        public ServiceWorkGate(string serviceName, Action<string, string> log = null)
        {
            if (string.IsNullOrEmpty(serviceName))
            {
                throw new ArgumentException("serviceName is required", nameof(serviceName));
            }

            _serviceName = serviceName;
            _log = log;
        }

        public bool ShouldProcessWork()
        {
            bool current;
            try
            {
                current = LicenseGate.MayRunCached();
            }
            catch (Exception ex)
            {
                if (IsFatalOrPoisoned(ex))
                {
                    throw;
                }

                // The latch is tested and set inside the lock, so concurrent failing calls produce
                // exactly one warning. The logging itself runs after the lock is released.
                bool shouldLog = false;
                lock (_lock)
                {
                    if (!_licenseStateUnavailable)
                    {
                        _licenseStateUnavailable = true;
                        shouldLog = true;
                    }
                }

                if (shouldLog)
                {
                    TryLog(
                        "warn",
                        _serviceName + ": license state is temporarily unavailable (type " + ex.GetType().FullName + "); idling work processing until it can be read again.");
                }

                return false;
            }

            bool stateRecovered = false;
            string transitionLevel = null;
            string transitionMessage = null;

            // Both the recovery latch and the transition are decided in one locked section. Only
            // the messages are carried out of the lock for logging.
            lock (_lock)
            {
                if (_licenseStateUnavailable)
                {
                    _licenseStateUnavailable = false;
                    stateRecovered = true;
                }

                // Logs only on change: true to false logs "warn", false to true logs "info", and
                // an unchanged value logs nothing.
                if (current != _previousResult)
                {
                    if (current)
                    {
                        transitionLevel = "info";
                        transitionMessage = _serviceName + ": license is valid; resuming work processing.";
                    }
                    else
                    {
                        transitionLevel = "warn";
                        transitionMessage = _serviceName + ": license is invalid; idling work processing.";
                    }
                    _previousResult = current;
                }
            }

            // The recovery message is logged before any transition message, so the logs show the
            // state becoming readable before the result it produced.
            if (stateRecovered)
            {
                TryLog(
                    "info",
                    _serviceName + ": license state is available again; reevaluating work processing. ProcessId="
                        + Process.GetCurrentProcess().Id.ToString(CultureInfo.InvariantCulture) + ".");
            }

            if (transitionMessage != null)
            {
                TryLog(transitionLevel, transitionMessage);
            }

            return current;
        }

        private void TryLog(string level, string message)
        {
            if (_log == null)
            {
                return;
            }

            try
            {
                _log(level, message);
            }
            catch (Exception ex)
            {
                if (IsProcessFatal(ex))
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Rethrows more than IsProcessFatal does: it also treats BadImageFormatException and
        /// TypeInitializationException as fatal. It searches every inner exception of an
        /// AggregateException, and otherwise follows the InnerException chain, recursively.
        /// </summary>
        private static bool IsFatalOrPoisoned(Exception exception)
        {
            if (exception == null)
            {
                return false;
            }

            if (exception is BadImageFormatException)
            {
                return true;
            }

            if (exception is TypeInitializationException)
            {
                return true;
            }

            if (IsDirectProcessFatal(exception))
            {
                return true;
            }

            AggregateException aggregate = exception as AggregateException;
            if (aggregate != null)
            {
                foreach (Exception inner in aggregate.InnerExceptions)
                {
                    if (IsFatalOrPoisoned(inner))
                    {
                        return true;
                    }
                }
                return false;
            }

            if (exception.InnerException != null)
            {
                return IsFatalOrPoisoned(exception.InnerException);
            }

            return false;
        }

        /// <summary>
        /// Uses the same recursive walk as IsFatalOrPoisoned but only the runtime-fatal set, so an
        /// ordinary logger failure is swallowed.
        /// </summary>
        private static bool IsProcessFatal(Exception exception)
        {
            if (exception == null)
            {
                return false;
            }

            if (IsDirectProcessFatal(exception))
            {
                return true;
            }

            AggregateException aggregate = exception as AggregateException;
            if (aggregate != null)
            {
                foreach (Exception inner in aggregate.InnerExceptions)
                {
                    if (IsProcessFatal(inner))
                    {
                        return true;
                    }
                }
                return false;
            }

            if (exception.InnerException != null)
            {
                return IsProcessFatal(exception.InnerException);
            }

            return false;
        }

        /// <summary>
        /// Matches only on the exception's own type; the two walkers above supply the recursion.
        /// </summary>
        private static bool IsDirectProcessFatal(Exception exception)
        {
            return exception is OutOfMemoryException
                || exception is StackOverflowException
                || exception is AccessViolationException
                || exception is System.Runtime.InteropServices.SEHException
                || exception is AppDomainUnloadedException
                || exception is CannotUnloadAppDomainException
                || exception is System.Threading.ThreadAbortException;
        }
    }
}
