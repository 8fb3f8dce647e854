using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;

namespace Syrilix.Common
{
    /// <summary>
    /// The <see cref="ExceptionFilter" /> offers a simple object which can be used to determine the type (and often, the message) of exceptions.
    /// </summary>
    /// <remarks>
    /// <p>Exception filters allow a developer to specify which exceptions he is interested in, and which ones he is not
    /// interested in. This proves especially useful when you have to make a distinction between exceptions which should be
    /// logged, and exceptions that should be discarded (as is often the case with exceptions generated due to the program's own
    /// termination.</p>
    /// <p>Once an exception filter is set up, its <see cref="IsMatch" /> method may be called at any time to determine whether or
    /// not a certain exception matches the filter's criteria.</p>
    /// </remarks>
    public class ExceptionFilter
    {
        private readonly IList<IExceptionConstraint> _exceptionConstraints = new List<IExceptionConstraint>();

        /// <summary>
        /// Adds a filter on exceptions of type <em>T</em> (or subclasses).
        /// </summary>
        public void AddException<T>() where T : Exception
        {
            // Matches every exception of type T, including inner exceptions.
            _exceptionConstraints.Add(new ExceptionConstraint<T>(x => true, true));
        }

        /// <summary>
        /// Adds exceptions which are relevant when evaluating network errors.
        /// </summary>
        public void AddNetworkExceptions()
        {
            // Web exception statuses treated as transient network failures.
            var webExceptionStates = new List<WebExceptionStatus>
            {
                WebExceptionStatus.ConnectFailure,
                WebExceptionStatus.ConnectionClosed,
                WebExceptionStatus.KeepAliveFailure,
                WebExceptionStatus.PipelineFailure,
                WebExceptionStatus.Timeout,
                WebExceptionStatus.ReceiveFailure,
                WebExceptionStatus.SendFailure,
                WebExceptionStatus.RequestCanceled,
                WebExceptionStatus.UnknownError,
                WebExceptionStatus.NameResolutionFailure
            };
            AddException<WebException>(x => webExceptionStates.Contains(x.Status));
            var socketErrorCodes = new List<SocketError>
            {
                SocketError.ConnectionAborted,
                SocketError.ConnectionReset,
                SocketError.HostDown,
                SocketError.InProgress,
                SocketError.Interrupted,
                SocketError.IOPending,
                SocketError.NetworkDown,
                SocketError.NetworkReset,
                SocketError.OperationAborted,
                SocketError.ProcessLimit,
                SocketError.SocketError,
                SocketError.TryAgain
            };
            // The socket's native error code is mapped onto SocketError for the comparison.
            AddException<SocketException>(x => socketErrorCodes.Contains((SocketError) Enum.ToObject(typeof (SocketError), x.ErrorCode)));
            // Only IOExceptions carrying this exact HRESULT match.
            AddException<IOException>(x => Marshal.GetHRForException(x) == unchecked((int) 0x80131620));
        }

        /// <summary>
        /// Adds a filter on exceptions of type <em>T</em> (or subclasses), which only applies if the <paramref name="constraint" /> function returns <em>true</em>.
        /// </summary>
        /// <param name="constraint">A function to be evaluated against the exception in order to determine whether or not this filter applies.</param>
        public void AddException<T>(Func<T, bool> constraint) where T : Exception
        {
            _exceptionConstraints.Add(new ExceptionConstraint<T>(constraint, true));
        }

        /// <summary>
        /// Adds a filter on exceptions of type <em>T</em> (or subclasses), specifiying whether or not to include inner exceptions in the evaluation.
        /// </summary>
        /// <param name="includeInnerExceptions">Specifies whether or not inner exceptions are to be evaluated for matches. This is usually not necessary, since any inner exceptions will be checked by the ExceptionFilter anyway when <see cref="IsMatch" /> is called.</param>
        public void AddException<T>(bool includeInnerExceptions) where T : Exception
        {
            _exceptionConstraints.Add(new ExceptionConstraint<T>(x => true, includeInnerExceptions));
        }

        /// <summary>
        /// Checks whether the given exception matches this filter. If no constraints are specified at all, this method will return <em>true</em> for all inputs.
        /// If an exception is a <see cref="ThreadAbortException" />, this method will always return <em>false</em>.
        /// </summary>
        public bool IsMatch(Exception ex)
        {
            // A thread abort anywhere in the cause chain prevents a match, even when a constraint
            // matches.
            return IsExceptionMatch(ex) && !ex.IsCausedBy<ThreadAbortException>();
        }
        
        private bool IsExceptionMatch(Exception ex)
        {
            if (ex == null)
            {
                return false;
            }
            // An empty filter matches everything that is not null.
            if (_exceptionConstraints.Count == 0)
            {
                return true;
            }

            // A match on any single constraint is enough.
            return _exceptionConstraints.Any(x => x.IsMatch(ex));
        }
    }
}
