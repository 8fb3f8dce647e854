using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using MelmeTro;
using rro220s;
using Xunit;

namespace BackEnd.Tests.Rss092
{
    /// <summary>An operation of the tests: one row per title of its input's "titles" attribute (comma-separated).</summary>
    public sealed class TitlesOperation : RSSStreamable, IScriptOperation
    {
        void ICallOperation.wl(ScriptContext context, bool forQuery)
        {
            foreach (string title in context.M().wz("titles", false).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                ScriptItem row = new ScriptItem("row");
                row.ts("title", title);
                context.Ca(row);
            }
        }
    }

    /// <summary>A monitorable service of the tests (service 5).</summary>
    public sealed class MonitorService : RSSMonitorable
    {
    }

    /// <summary>
    /// The RSS part's script keywords (1.cs: print, push, render; CallKeyword.cs: call) run in scripts on its script runtime
    /// (added/rro220s); sIj.cs's frame push runs on the rest of its class.
    /// </summary>
    public class ScriptKeywordTests
    {
        /// <summary>A feed formatter writing RSS: the channel's title from the meta item, one item element per row.</summary>
        private sealed class RssFormatter : IFeedFormatter
        {
            public string wh(FormatterItemView meta, string title)
            {
                return "<rss version=\"2.0\"><channel><title>" + meta.Value("title") + "</title>";
            }

            public string Nm(FormatterItemView item)
            {
                return "<item><title>" + item.Value("title") + "</title></item>";
            }

            public string Fw()
            {
                return "</channel></rss>";
            }
        }

        private static ScriptDocument Script(string text)
        {
            ScriptDocument script = new ScriptDocument((string)null);
            script.p(System.IO.Path.GetTempPath(), null, text, null, null);
            return script;
        }

        private static ScriptTypes TestTypes()
        {
            RSSOneDriveCMachine machine = new RSSOneDriveCMachine(null);
            machine.EnssureConnectorFinder(typeof(TitlesOperation).Assembly);
            return new ScriptTypes(machine);
        }

        [Fact]
        public void Print_WritesItsTextWithReferencesFilledIn()
        {
            MemoryScriptStream output = new MemoryScriptStream();
            MemoryScriptStream feed = new MemoryScriptStream();
            ScriptContext context = new ScriptContext(null, new ScriptGroup(), new ScriptResults(), output);
            context.g = feed;
            context.d("_input").ts("name", "World");
            context.d("site").ts("title", "News");

            Script("<api:print>Hello [name] from [site.title]!</api:print><api:print literal=\"true\" printtofeed=\"true\">[raw]</api:print>").Fl(context);

            Assert.Equal("Hello World from News![raw]", TextByteHelpers.G(output.M()));
            Assert.Equal("[raw]", TextByteHelpers.G(feed.M()));
            // 1.cs's CurrentItemProxy follows the current input item as it changes
            ScriptItem current = new CurrentItemProxy(context);
            ScriptItem row = new ScriptItem("row");
            row.ts("name", "Row");
            context.Cy(row);
            Assert.Equal("Row", current.wz("name", true));
            context.i();
            Assert.Equal("World", current.wz("name", true));
            Assert.Throws<KeywordException>(() => Script("<api:print colour=\"red\">x</api:print>"));
        }

        [Fact]
        public void Push_PushesTheNamedItemIntoTheFeed()
        {
            ScriptResults results = new ScriptResults();
            ScriptContext context = new ScriptContext(null, new ScriptGroup(), results, new MemoryScriptStream());
            ScriptItem story = context.d("story");
            story.ts("title", "First");
            story.tw("category", "a");
            story.tw("category", "b");

            Script("<api:push item=\"story\" encoding=\"EvdeFen\"/><api:push/>").Fl(context);

            Assert.Equal(2, results.Items.Count);
            Assert.Equal("First", results.Items[0].wz("title", true));
            Assert.Equal("a,b", results.Items[0].we("category", true));
            Assert.Equal("true", results.Items[0].wz("_evdefen_description", true));
            Assert.Null(results.Items[1].wz("title", true));
            ScriptEngineException error = Assert.Throws<KeywordException>(() => Script("<api:push item=\"nothing\"/>").Fl(new ScriptContext(null, new ScriptGroup(), results, null)));
            Assert.Equal("No such item nothing", error.Message);
        }

        [Fact]
        public void Call_RunsItsOperationAndPushesEachRowToTheFeedWriter()
        {
            MemoryScriptStream feed = new MemoryScriptStream();
            ScriptContext context = new ScriptContext(TestTypes(), new ScriptGroup(), new FeedResponseWriter(new RssFormatter()), new MemoryScriptStream());
            context.g = feed;
            context.d("_meta").ts("title", "Local");
            context.d("query").ts("titles", "First,Second");

            Script("<api:call op=\"BackEnd.Tests.Rss092.TitlesOperation\" in=\"query\"><api:push/></api:call>").Fl(context);

            Assert.Equal("<rss version=\"2.0\"><channel><title>Local</title><item><title>First</title></item>" +
                "<item><title>Second</title></item></channel></rss>", TextByteHelpers.G(feed.M()));

            // paging lets the second row alone through; with no row the else section runs; an operation that can't be
            // found is an error naming it
            ScriptResults results = new ScriptResults();
            MemoryScriptStream output = new MemoryScriptStream();
            ScriptContext paged = new ScriptContext(TestTypes(), new ScriptGroup(), results, output);
            paged.d("query").ts("titles", "A,B,C");
            paged.d("none").ts("titles", "");
            Script("<api:call op=\"BackEnd.Tests.Rss092.TitlesOperation\" in=\"query\" page=\"2\" pagesize=\"1\"><api:push/></api:call>" +
                "<api:call op=\"BackEnd.Tests.Rss092.TitlesOperation\" in=\"none\"><api:push/>" +
                "<api:else><api:print>none</api:print></api:else></api:call>").Fl(paged);
            Assert.Equal(new[] { "B" }, results.Items.ConvertAll(item => item.wz("title", true)).ToArray());
            Assert.Equal("none", TextByteHelpers.G(output.M()));
            Sf(() => Script("<api:call op=\"NoSuchOperation\"/>").Fl(paged), "Unable to load the operation NoSuchOperation.The operation 'NoSuchOperation' could not be found.");
        }

        [Fact]
        public void AnAssemblysFinderFindsAMonitorableTypeAsTheMachineRegistersIt()
        {
            RSSOneDriveCMachine machine = new RSSOneDriveCMachine(null);
            RSSOneDriveCConnector finder = machine.EnssureConnectorFinder(typeof(MonitorService).Assembly);
            Assert.Contains(finder.GetServices(5), service => service.Type == typeof(MonitorService));
            Assert.Equal(typeof(MonitorService), machine.GetTypeInfo(typeof(MonitorService).FullName, 5).Type);
            Assert.Equal(typeof(MonitorService), finder.GetTypeInfo(typeof(MonitorService).FullName, 5).Type);
        }

        private static void Sf(Action action, string message)
        {
            ScriptEngineException error = Assert.Throws<KeywordException>(action);
            Assert.Equal(message, error.Message);
        }

        [Fact]
        public void Render_RendersATemplateIntoAnItemAttribute()
        {
            ScriptResults results = new ScriptResults();
            ScriptContext context = new ScriptContext(null, new ScriptGroup(), results, new MemoryScriptStream());
            context.d("story").ts("title", "First");

            Script("<api:render templatedata=\"Title: \\[title\\]\" in=\"story\" to=\"page.body\"/>").Fl(context);

            Assert.Equal("Title: First", context.J("page").wz("body", true));
            Assert.Equal(0, context.m.p.K());
        }

        [Fact]
        public void Print_CompilesToAnExecCall()
        {
            CompiledScriptWriter writer = new CompiledScriptWriter();
            ScriptDocument script = Script("<api:print>Hi [name]</api:print>");
            ScriptElement element = new ScriptElement("api:print", 1, script);
            element.coh = "Hi [name]";
            new PrintKeyword(element).Nx(writer);

            Assert.Contains("MIRORELPrintKeyWord.Exec(new MIRORELPrintKeyWord(\"api:print\", \"Hi [name]\", false, false), ctx);", writer.ToString());
        }

        [Fact]
        public void sIj_PushFrame_StoresFramesUntilTheStackIsFull()
        {
            MethodInfo push = typeof(sIj).GetMethod("PushFrame", BindingFlags.NonPublic | BindingFlags.Static);
            sIj.WalkState state = new sIj.WalkState();
            sIj.RangeNode node = new sIj.RangeNode();
            for (int index = 0; index < 100; index++)
                push.Invoke(null, new object[] { state, index, index + 5, node });

            Assert.Equal(100, state.o);
            Assert.Null(state.hdb[0]);
            Assert.Equal(98, state.hdb[99].Q);
            Assert.Equal(103, state.hdb[99].F);
            Assert.Same(node, state.hdb[1].p);
            Assert.Single(state.Overflow);
        }
    }
}
