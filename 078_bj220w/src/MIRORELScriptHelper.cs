using System;
using System.Timers;
using System.Threading;

namespace bj220w
{
    /**##################################
     * class MIRORELScriptEventHandler
     * #################################*/
    internal sealed class MIRORELScriptEventHandler
    {
        /// <summary>
        /// Engine environment.
        /// </summary>
        private NLy environment;
        /// <summary>
        /// Event queue for executing.
        /// </summary>
        private VBA<MIRORELScriptEvent> events = null;
        /// <summary>
        /// Thread control variable.
        /// </summary>
        public bool Stopped = false;
        /// <summary>
        /// Set under the queue lock once the worker has decided to quit when idle.
        /// </summary>
        public bool Exited = false;

        /**
         * Constructor.
         *
         * @param env Engine environment.
         * @param events Event queue.
         */
        public MIRORELScriptEventHandler(NLy env, VBA<MIRORELScriptEvent> events)
        {
            environment = env;
            this.events = events;
        }

        /**
         * Executes events.
         */
        public void Run()
        {
            int num = 0;
            // The worker quits after 20 empty polls in a row, about two seconds at 100 ms each, so
            // an idle worker thread does not stay alive.
            while (!Stopped && num < 20)
            {
                MIRORELScriptEvent script = null;
                // While the engine is not ready, the worker sleeps 500 ms and polls again; these
                // waits do not count toward the idle limit.
                if (environment.K() == null || !NgX.X(55))
                {
                    try
                    {
                        Thread.Sleep(500);
                    }
                    catch (Exception)
                    {
                        // An interrupted sleep ends the worker instead of retrying.
                        return;
                    }
                    continue;
                }
                try
                {
                    Monitor.Enter(events);
                    if (events.cR() > 0)
                    {
                        // Events are taken first in, first out, and removed under the lock so no
                        // two workers run the same event.
                        script = events.uH(0);
                        events.r(0);
                    }
                    else
                    {
                        num++;
                        NID.b(events, 100);
                        if (num >= 20)
                        {
                            if (events.cR() > 0)
                            {
                                num = 0;
                            }
                            else
                            {
                                Exited = true;
                            }
                        }
                    }
                    NID.F(events);
                }
                finally
                {
                    Monitor.Exit(events);
                }
                if (script == null)
                {
                    continue;
                }
                // Handling an event resets the idle count, so the 20-poll limit only counts
                // consecutive empty polls.
                num = 0;
                Execute(script);
            }
        }

        /**
         * Executes event.
         *
         * @param event Event to execute.
         */
        public void Execute(MIRORELScriptEvent eevent)
        {
            try
            {
                // Each event runs in its own script instance with the event's variables.
                OperationContext script = environment.V(null, null, null, eevent.Variables, 8);
                script.j(eevent.Name, (eevent.Body == null) ? null : new NLW(eevent.Body), eevent.Function, (eevent.AnonymousFunction == null) ? null : new NLW(eevent.AnonymousFunction), (eevent.Context == null) ? null : new NLW(eevent.Context));
            }
            catch (Exception ex)
            {
                // A failure while running the error event itself is not queued again, which keeps
                // a failing error handler from looping forever.
                if (!gp.Va(NLy.L) && !eevent.Name.ToLower().Equals((NLy.L).ToLower()))
                {
                    var ent = new NIF();
                    ent.cc("message", "Exception caused when trying to execute the event " + eevent.Name + ".\n" + NIR.F(ex));
                    ent.cc("script", eevent.Name);
                    ent.cc("type", "error");
                    ent.cc("timestamp", NLp.F());
                    // The error is queued as a new event with the error event name, carrying the
                    // message, the script name, the type and a timestamp.
                    var errorEvent = new MIRORELScriptEvent(NLy.L, ent, null, null, null);
                    try
                    {
                        // The lock is still needed here because producers add to the same queue
                        // from other threads.
                        Monitor.Enter(events);
                        events.Add(errorEvent);
                        NID.F(events);
                    }
                    finally
                    {
                        Monitor.Exit(events);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Holds one queued script event: its name, body, handler, anonymous function, context and
    /// optional variables.
    /// </summary>
    internal sealed class MIRORELScriptEvent
    {
        public NIF Body;
        public NIF AnonymousFunction;
        public NIF Context;
        public AI Function;
        public string Name = "";
        public VjA Variables = null;

        /**
        * Constructor.
        * 
        * @param name Event name.
        * @param body Event body.
        * @param fn Function name.
        * @param afn Anonymous function name.
        * @param context Execution context.
        */
        public MIRORELScriptEvent(string name, NIF body, AI fn, NIF afn, NIF context)
        {
            Body = body;
            Name = name;
            Function = fn;
            AnonymousFunction = afn;
            Context = context;
        }
        /**
        * Constructor.
        * 
        * @param name Event name.
        * @param body Event body.
        * @param fn Function name.
        * @param afn Anonymous function name.
        * @param context Execution context.
        * @param vars Engine variable container.
        */
        public MIRORELScriptEvent(string name, NIF body, AI fn, NIF afn, NIF context, VjA vars)
        {
            Body = body;
            Name = name;
            Function = fn;
            AnonymousFunction = afn;
            Context = context;
            Variables = vars;
        }
    }

    /**##################################
     * class MIRORELScriptHelper
     * #################################*/
    internal sealed class MIRORELScriptHelper
    {
        /// <summary>
        /// Engine environment.
        /// </summary>
        public NLy Environment = null;
        /// <summary>
        /// Event handler.
        /// </summary>
        private MIRORELScriptEventHandler handler = null;
        /// <summary>
        /// Event queue.
        /// </summary>
        private readonly VBA<MIRORELScriptEvent> events = new VBA<MIRORELScriptEvent>();
        /// <summary>
        /// Event handling thread.
        /// </summary>
        private Thread eventThread = null;

        /**
         * Constructor.
         *
         * @param env Engine environment.
         */
        public MIRORELScriptHelper(NLy env)
        {
            Environment = env;
            handler = new MIRORELScriptEventHandler(env, events);
        }

        /**
         * Ends event handler.
         */
        public void Stop()
        {
            try
            {
                Monitor.Enter(events);
                // The flag is set under the queue lock, so the worker sees it at its next check;
                // an event that is already running is not cut short.
                handler.Stopped = true;
            }
            finally
            {
                Monitor.Exit(events);
            }
        }

        /// <summary>
        /// Generates the trigger event.
        /// </summary>
        /// <param name="name">Event name.</param>
        /// <param name="body">Event body.</param>
        /// <param name="fn">Anonymous event handler.</param>
        public void Trigger(string name, NIF body, AI fn)
        {
            FireEvent(name, body, fn, null, null);
        }

        /**
         * Generates the event.
         *
         * @param name Event name.
         * @param body Event body.
         * @param fn Event handler.
         * @param afn Anonymous event handler.
         * @param context Execution context.
         */
        public void FireEvent(string name, NIF body, AI fn, NIF afn, NIF context)
        {
            FireEvent(name, body, fn, afn, context, null);
        }

        /**
         * Generates the event.
         *
         * @param name Event name.
         * @param body Event body.
         * @param fn Event handler.
         * @param afn Anonymous event handler.
         * @param context Execution context.
         * @param vars Engine variable container.
         */
        public void FireEvent(string name, NIF body, AI fn, NIF afn, NIF context, VjA vars)
        {
            // When this check is true, events are dropped without being queued.
            if (Ngu.F())
            {
                return;
            }
            try
            {
                // Events with a null or empty name, or with no environment, are ignored without
                // error.
                if (name != null && name.Length >= 1 && Environment != null)
                {
                    MIRORELScriptEvent eevent = new MIRORELScriptEvent(name, body, fn, afn, context, vars);
                    try
                    {
                        Monitor.Enter(events);
                        events.Add(eevent);
                        // A worker thread is started only when none is alive or the current one has
                        // decided to quit; because the worker quits when idle, the next event starts a new one.
                        if (eventThread == null || !eventThread.IsAlive || handler.Exited)
                        {
                            handler.Exited = false;
                            eventThread = new Thread(new ThreadStart(handler.Run));
                            // Background, so a pending worker never keeps the process from
                            // exiting.
                            eventThread.IsBackground = true;
                            eventThread.Start();
                        }
                        NID.F(events);
                    }
                    finally
                    {
                        Monitor.Exit(events);
                    }
                    return;
                }
            }
            catch (Exception ex)
            {
                // Queuing failures are turned into error events, except for the error event
                // itself, so a failure cannot cause endless recursion.
                if (!gp.Va(NLy.L) && !name.ToLower().Equals((NLy.L).ToLower()))
                {
                    var ent = new NIF();
                    ent.cc("message", "Exception caused when trying to execute the event " + name + ".\n" + NIR.F(ex));
                    ent.cc("script", name);
                    ent.cc("type", "error");
                    ent.cc("timestamp", NLp.F());
                    Trigger(NLy.L, ent, fn);
                }
            }
        }
    }
}
