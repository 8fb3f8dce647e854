using System;
using System.Collections.Generic;
using System.IO;

namespace rro220s
{
    /// <summary>Receives the items pushed to it (a feed, a call taking its operation's rows, a render).</summary>
    internal interface IItemReceiver
    {
        void Yo(ScriptContext context, ScriptItem item);
    }

    /// <summary>Writes a script's response: Nl before the script runs, Nr after it, wm on an error of the script.</summary>
    internal interface IResponseWriter
    {
        void Nl(ScriptContext context);

        void Nr(ScriptContext context);

        void wm(ScriptContext context, ScriptEngineException exception);
    }

    /// <summary>An operation that the call keyword runs; it hands each row it makes to context.Ca.</summary>
    internal interface ICallOperation
    {
        /// <summary>Runs the operation on the context's current input item (forQuery: the call serves a query).</summary>
        void wl(ScriptContext context, bool forQuery);
    }

    /// <summary>Collects copies of the items pushed to it (the feed of a script run without a response writer).</summary>
    internal sealed class ScriptResults : IItemReceiver
    {
        public readonly List<ScriptItem> Items = new List<ScriptItem>();

        public void Yo(ScriptContext context, ScriptItem item)
        {
            this.Items.Add(ScriptItem.W(item, true));
        }
    }

    /// <summary>A stream a script writes to (or reads from).</summary>
    internal class ScriptStream
    {
        protected Stream stream;

        public ScriptStream(Stream stream)
        {
            this.stream = stream;
        }

        /// <summary>Writes bytes.</summary>
        public void Na(byte[] bytes)
        {
            this.stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>Flushes what was written.</summary>
        public void FP()
        {
            this.stream.Flush();
        }

        /// <summary>Closes the stream.</summary>
        public void FF()
        {
            this.stream.Dispose();
        }

        /// <summary>Reads what is left of the stream.</summary>
        public byte[] ReadAll()
        {
            MemoryStream copy = new MemoryStream();
            this.stream.CopyTo(copy);
            return copy.ToArray();
        }
    }

    /// <summary>A stream into memory.</summary>
    internal sealed class MemoryScriptStream : ScriptStream
    {
        public MemoryScriptStream() : base(new MemoryStream())
        {
        }

        /// <summary>The bytes written so far.</summary>
        public byte[] M()
        {
            return ((MemoryStream)this.stream).ToArray();
        }
    }

    /// <summary>A stream into a new file (a missing directory is a FileNotFoundException).</summary>
    internal sealed class FileScriptStream : ScriptStream
    {
        public FileScriptStream(string path) : base(Create(path))
        {
        }

        private static Stream Create(string path)
        {
            try
            {
                return new FileStream(path, FileMode.Create, FileAccess.Write);
            }
            catch (DirectoryNotFoundException ex)
            {
                throw new FileNotFoundException(ex.Message, path);
            }
        }
    }

    /// <summary>The HTTP settings of a call (pushed on its context while its operation runs).</summary>
    internal sealed class CallHttpSettings
    {
        /// <summary>The operation (its URL).</summary>
        public string i;
        /// <summary>User and password.</summary>
        public string F;
        public string q;
        /// <summary>The authentication token.</summary>
        public string w;
        /// <summary>The HTTP method.</summary>
        public string n;
        /// <summary>The authentication scheme: 0 basic, 1 digest.</summary>
        public int L;
        /// <summary>Further headers.</summary>
        public string o;
        /// <summary>Proxy host, port, user, password and scheme (0 basic, 1 digest).</summary>
        public string R;
        public int a;
        public string K;
        public string v;
        public int I;
        /// <summary>The proxy's SSL use: 0 automatic, 1 always, 2 never, 3 tunnel.</summary>
        public int cii;
        /// <summary>The SSL protocols allowed (System.Security.Authentication.SslProtocols flags; 0 the system's).</summary>
        public int J;
    }

    /// <summary>Settings of the script engine that change how scripts behave (all off unless set).</summary>
    internal static class EngineSettings
    {
        private static HashSet<int> flags = new HashSet<int>();

        /// <summary>Whether flag is on.</summary>
        public static bool K(int flag)
        {
            lock (flags)
                return flags.Contains(flag);
        }

        /// <summary>Turns flag on or off.</summary>
        public static void Set(int flag, bool on)
        {
            lock (flags)
            {
                if (on)
                    flags.Add(flag);
                else
                    flags.Remove(flag);
            }
        }
    }

    /// <summary>A stack of the script engine (the scripts being rendered).</summary>
    internal sealed class ScriptStack
    {
        private List<object> entries = new List<object>();

        /// <summary>How deep the stack is.</summary>
        public int K()
        {
            lock (this.entries)
                return this.entries.Count;
        }

        public void B(object entry)
        {
            lock (this.entries)
                this.entries.Add(entry);
        }

        public void L()
        {
            lock (this.entries)
                this.entries.RemoveAt(this.entries.Count - 1);
        }
    }

    /// <summary>What the scripts of one group (a script and the scripts it renders) share.</summary>
    internal sealed class ScriptGroup
    {
        /// <summary>The names of the items a render hands on to the rendered script (the shared schemas).</summary>
        public huY<string> cht = new huY<string>();

        /// <summary>The scripts being rendered.</summary>
        public ScriptStack p = new ScriptStack();

        /// <summary>Push a copy of an item, and clear the item, rather than the item itself.</summary>
        public bool chy;

        /// <summary>The working directory (a call's authtoken stands in it while the call runs).</summary>
        public string t;

        /// <summary>The SSL protocols a call allows unless it names its own (SslProtocols flags; 0 the system's).</summary>
        public int d;
    }

    /// <summary>
    /// The context a script runs in: its items by name, the stacks of the current input, output and meta items, of the
    /// calls taking rows and of their HTTP settings, the keywords running, its output and the feed it pushes to.
    /// </summary>
    internal sealed partial class ScriptContext
    {
        private ScriptTypes types;
        private IItemReceiver receiver;
        private ScriptStream output;
        private List<ScriptItem> inputs = new List<ScriptItem>();
        private List<ScriptItem> outputs = new List<ScriptItem>();
        private List<ScriptItem> metas = new List<ScriptItem>();
        private List<IItemReceiver> calls = new List<IItemReceiver>();
        private List<CallHttpSettings> http = new List<CallHttpSettings>();
        private List<IScriptKeyword> keywords = new List<IScriptKeyword>();
        private int line;
        private int keys;

        public ScriptContext(ScriptTypes types, ScriptGroup group)
        {
            this.types = types;
            this.m = group;
        }

        /// <summary>A context whose pushed items go to receiver and whose output is output.</summary>
        public ScriptContext(ScriptTypes types, ScriptGroup group, IItemReceiver receiver, ScriptStream output) : this(types, group)
        {
            this.receiver = receiver;
            this.output = output;
        }

        /// <summary>What the group shares.</summary>
        public ScriptGroup m;

        /// <summary>Items (and shared schemas) by name.</summary>
        public ScriptItems r = new ScriptItems();

        /// <summary>Saved feeds by their cache URL.</summary>
        public ScriptItems crm = new ScriptItems();

        /// <summary>The feed's response stream (print printtofeed writes to it too); null when none.</summary>
        public ScriptStream g;

        /// <summary>The types the script may load (operations, formatters, compiled scripts); null when none.</summary>
        public ScriptTypes d()
        {
            return this.types;
        }

        /// <summary>Where the context's pushed items go.</summary>
        public IItemReceiver Receiver
        {
            get { return this.receiver; }
        }

        /// <summary>The first error a keyword reported (S), with the keyword and line.</summary>
        public ScriptEngineException Error;
        public string ErrorKeyword;
        public int ErrorLine;

        /// <summary>The items by name.</summary>
        public ScriptItems A()
        {
            return this.r;
        }

        /// <summary>The item named name; null when none.</summary>
        public ScriptItem J(string name)
        {
            return name == null ? null : this.r.p(name) as ScriptItem;
        }

        /// <summary>The item named name, made when there is none.</summary>
        public ScriptItem d(string name)
        {
            ScriptItem item = this.J(name);
            if (item == null)
            {
                item = new ScriptItem(name);
                this.r.G(name, item);
            }
            return item;
        }

        /// <summary>The output item named name, made when there is none.</summary>
        public ScriptItem O(string name)
        {
            return this.d(name);
        }

        /// <summary>A name no item has yet, from prefix ("_out" gives "_out1", "_out2", ...).</summary>
        public string CG(string prefix)
        {
            string key;
            do
            {
                key = prefix + (++this.keys);
            }
            while (this.r.ContainsKey(key));
            return key;
        }

        private static ScriptItem Top(List<ScriptItem> stack)
        {
            return stack.Count == 0 ? null : stack[stack.Count - 1];
        }

        /// <summary>The current input item (the item "_input" when none was pushed).</summary>
        public ScriptItem M()
        {
            return Top(this.inputs) ?? this.d("_input");
        }

        /// <summary>The current output item (the item "_out" when none was pushed).</summary>
        public ScriptItem E()
        {
            return Top(this.outputs) ?? this.d("_out");
        }

        /// <summary>The current meta item (the item "_meta" when none was pushed).</summary>
        public ScriptItem J()
        {
            return Top(this.metas) ?? this.d("_meta");
        }

        public void Cy(ScriptItem item)
        {
            this.inputs.Add(item);
        }

        public void i()
        {
            this.inputs.RemoveAt(this.inputs.Count - 1);
        }

        public void CK(ScriptItem item)
        {
            this.outputs.Add(item);
        }

        public void f()
        {
            this.outputs.RemoveAt(this.outputs.Count - 1);
        }

        public void Cr(ScriptItem item)
        {
            this.metas.Add(item);
        }

        public void L()
        {
            this.metas.RemoveAt(this.metas.Count - 1);
        }

        /// <summary>A call that takes the rows its operation pushes (Ca) from now on.</summary>
        public void Cn(IItemReceiver call)
        {
            this.calls.Add(call);
        }

        public void X()
        {
            this.calls.RemoveAt(this.calls.Count - 1);
        }

        /// <summary>Hands a row that an operation made to the innermost call (to the feed when no call runs).</summary>
        public void Ca(ScriptItem item)
        {
            if (this.calls.Count > 0)
                this.calls[this.calls.Count - 1].Yo(this, item);
            else
                this.CL(item);
        }

        /// <summary>Pushes an item into the context's feed (to its receiver; dropped when it has none).</summary>
        public void CL(ScriptItem item)
        {
            if (this.receiver != null)
                this.receiver.Yo(this, item);
        }

        /// <summary>The HTTP settings of the call running now (G).</summary>
        public void G(CallHttpSettings settings)
        {
            this.http.Add(settings);
        }

        public void C(CallHttpSettings settings)
        {
            this.http.Remove(settings);
        }

        /// <summary>The HTTP settings of the innermost call; null when none.</summary>
        public CallHttpSettings Http()
        {
            return this.http.Count == 0 ? null : this.http[this.http.Count - 1];
        }

        /// <summary>The output the script writes to; null when none.</summary>
        public ScriptStream W()
        {
            return this.output;
        }

        /// <summary>The output the script writes to (what a render writes into by default).</summary>
        public ScriptStream pB()
        {
            return this.output;
        }

        /// <summary>A stream the host gave the context for path (e.g. an uploaded template): no host here gives one.</summary>
        public ScriptStream L(string path)
        {
            return null;
        }

        /// <summary>The feed formatter named name.</summary>
        public IFeedFormatter H(string name)
        {
            if (this.types == null)
                throw new ScriptEngineException("mirorel:load_formatter", "The formatter '" + name + "' could not be found.");
            return new ServiceLoader().O(name, this);
        }

        /// <summary>A context for a script run from this one (render): its pushed items go to receiver, its output to output.</summary>
        public ScriptContext T(IItemReceiver receiver, ScriptStream feed, ScriptStream output)
        {
            ScriptContext child = new ScriptContext(this.types, this.m, receiver, output);
            child.g = feed;
            child.crm = this.crm;
            return child;
        }

        /// <summary>The line of the keyword running now.</summary>
        public void Cq(int line)
        {
            this.line = line;
        }

        /// <summary>The keyword running now.</summary>
        public void U(IScriptKeyword keyword)
        {
            this.keywords.Add(keyword);
        }

        public void X(IScriptKeyword keyword)
        {
            int index = this.keywords.LastIndexOf(keyword);
            if (index >= 0)
                this.keywords.RemoveAt(index);
        }

        /// <summary>A keyword reports an error on its way out; the first keyword to report an error (the innermost) is kept.</summary>
        public void S(IScriptKeyword keyword, ScriptEngineException exception)
        {
            if (object.ReferenceEquals(this.Error, exception))
                return;
            this.Error = exception;
            this.ErrorKeyword = keyword.FN();
            this.ErrorLine = this.line;
        }
    }
}
