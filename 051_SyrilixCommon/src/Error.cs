/*
 * Describes an error as an immutable record of type name, message, stack trace and optional inner
 * error. It is built either from these parts or from an Exception, whose inner-exception chain
 * becomes nested Error objects. Equality and hashing cover all four parts and recurse through
 * inner errors.
 */
using System;
using Syrilix.Common.Interfaces;
using Syrilix.Data.Synchronization.Common;

namespace Syrilix.Common
{
    public class Error : IError
    {
        /// <summary>
        /// Stores the assembly-qualified type name, and a null type throws when that name is read.
        /// </summary>
        public Error(Type type, string message, string stack, IError innerError) : this(
            type.AssemblyQualifiedName, 
            message, 
            stack, 
            innerError)
        {
        }

        public Error(string type, string message, string stack, IError innerError)
        {
            Type = type;
            Message = message;
            Stack = stack;
            InnerError = innerError;
        }

        /// <summary>
        /// Recursion turns an exception chain A → B into Error(A) whose InnerError is Error(B),
        /// ending where InnerException is null.
        /// </summary>
        public Error(Exception exception)
        {
            ErrorHandling.CheckForNull(nameof(exception), exception);
            Type = exception.GetType().AssemblyQualifiedName;
            Message = exception.Message;
            Stack = exception.StackTrace;
            if (exception.InnerException != null)
            {
                InnerError = new Error(exception.InnerException);
            }
        }

        public string Type { get; }

        public string Message { get; }

        public string Stack { get; }

        public IError InnerError { get; }

        /// <summary>
        /// Only another Error can be equal, not just any IError. Two errors where only one has an
        /// inner error are unequal.
        /// </summary>
        public override bool Equals(object other)
        {
            var otherError = other as Error;
            if (otherError == null)
            {
                return false;
            }
            bool equalsInnerError = false;
            if (InnerError == null && otherError.InnerError == null)
            {
                equalsInnerError = true;
            }
            else if (InnerError != null && otherError.InnerError != null)
            {
                equalsInnerError = InnerError.Equals(otherError.InnerError);
            }
            // Tolerates null Type, Message or Stack, as GetHashCode
            // tolerates nulls.
            return string.Equals(Type, otherError.Type) && string.Equals(Message, otherError.Message) && string.Equals(Stack, otherError.Stack) && equalsInnerError;
        }

        /// <summary>
        /// XOR-combines the part hashes with null parts counting as 0, so errors equal under Equals
        /// hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            var hash = 0;
            hash ^= Type?.GetHashCode() ?? 0;
            hash ^= Message?.GetHashCode() ?? 0;
            hash ^= Stack?.GetHashCode() ?? 0;
            hash ^= InnerError?.GetHashCode() ?? 0;
            return hash;
        }
    }
}
