/*
 * Holds static trace switches, logging helpers, small Monitor and Semaphore wrappers, and a
 * factory that wraps a work item in the statement handler for its StatementKind. Create builds
 * that handler once through the private constructor. ThrowIfError runs the handler and turns any
 * messages it reports into an exception.
 */
using System;
using EvdeFen.Sql;

namespace PostgresDriver {
    internal class TraceLog : ActiveStatement {
        public static bool Enabled = false;
        public static bool isDebug = false;
        public static bool isVerbose = false;
        private Statement handler;

        internal static void WriteFormatted(int a, PostgresConnection b, string c, params object[] f) {
            // Formatting is skipped only when global tracing is off and the connection does not
            // log level a. With Enabled on, the text is formatted even if WriteLine then writes it
            // nowhere.
            var g = (!Enabled) && (b.IsLogEnabled(a) == false);
            if (!g) {
                WriteLine(a, b, string.Format(c, f));
            }
        }

        internal static void WriteLine(int a, PostgresConnection b, string c) {
            // Console output is prefixed with the managed thread id, e.g. [7]:message.
            if (writeToConsole) {
                string h = System.Threading.Thread.CurrentThread.ManagedThreadId.ToString();
                c = "[" + h + "]:" + c;
                Console.Out.WriteLine(c);
            }

            if (b.IsLogEnabled(a)) {
                b.LogMessage(c, a, new object[0]);
            }
        }

        // Create message handler from protocol.
        public static ActiveStatement Create(IWorkItem a) {
            ActiveStatement b = new TraceLog(a);
            return b;
        }

        // Create message handler from protocol.
        private TraceLog(IWorkItem a) {
            handler = CreateHandler(a);
        }

        private Statement CreateHandler(IWorkItem a) {
            Statement b;
            // Each kind is cast to its expected work-item type, so an item whose ht() kind does
            // not match its runtime type throws InvalidCastException. META and CONNECTION share
            // ClrStage, and unknown kinds get a NullStage.
            switch (a.ht()) {
                case StatementKind.AUTHENTICATION: {
                    b = new SaslStage((SaslExchange)a);
                    break;
                }

                case StatementKind.DATA: {
                    b = new BulkStage((SimpleExecution)a);
                    break;
                }

                case StatementKind.NOTICE: {
                    b = new NoticeStage((NoticeWorkItem)a);
                    break;
                }

                case StatementKind.READY: {
                    b = new TypedStage((ProbeMessage)a);
                    break;
                }

                case StatementKind.META:
                case StatementKind.CONNECTION: {
                    b = new ClrStage((CursorRequest)a);
                    break;
                }

                case StatementKind.BULK_EXECUTE: {
                    b = new MarkedStage((QueryRequest)a);
                    break;
                }

                case StatementKind.PREPARED_QUERY: {
                    b = new LinkStage((QueryRequest)a);
                    break;
                }

                case StatementKind.QUERY: {
                    b = new AltMarkedStage((QueryRequest)a);
                    break;
                }

                case StatementKind.EXECUTE: {
                    b = new ExecuteStage((ExecuteWorkItem)a);
                    break;
                }

                case StatementKind.COPY_FROM: {
                    b = new BulkFlowStage((CopyFromMessage)a);
                    break;
                }

                default: {
                    b = new ChainStage<ExecutionBase>.NullStage();
                    break;
                }
            }

            return b;
        }

        public static void WaitOn(object a, int b) {
            // b is in seconds, so 30 becomes 30000 ms. The caller must hold the lock on a, as
            // Monitor.Wait requires.
            int aM = b * 1000;
            System.Threading.Monitor.Wait(a, aM);
        }

        public static void PulseOne(object a) {
            System.Threading.Monitor.Pulse(a);
        }

        public static bool TryWait(System.Threading.Semaphore a) {
            // Waits at most 10 ms and returns false if the semaphore was not acquired.
            bool aM = a.WaitOne(10);
            return aM;
        }

        public static void ReleaseSemaphore(System.Threading.Semaphore a) {
            a.Release();
        }

        public Statement GetHandler() {
            var x = handler;
            return x;
        }

        public void ThrowIfError() {
            // The handler runs before its messages are read; any non-null text from GetMessages
            // after the run is thrown as a plain Exception.
            handler.RunPlain();

            var w = handler.GetMessages();
            if(w != null) {
                throw new System.Exception(w);
            }
        }

        /// <summary>
        /// Static initializers run in declaration order, so these copy Enabled's starting value
        /// false; changing Enabled later does not update them.
        /// </summary>
        private static bool writeToConsole = Enabled;
        public static bool isTracing = Enabled;
    }
}
