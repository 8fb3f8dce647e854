/*
 * Exception that carries only a retry flag, fixed at construction and read back by IsRetryable.
 */
using System;

namespace PostgresDriver {
    internal sealed class RetryableException : Exception {
        private bool retryable;

        public RetryableException(bool aM) {
            this.retryable = aM;
        }

        public bool IsRetryable() {
            var aM = retryable;
            return aM;
        }
    }
}
