using System;
using System.Collections;
using System.Reflection;
using MelmeTro;

namespace rro220s
{
    /// <summary>An operation (service 1) that a script calls: the call keyword runs it (ICallOperation.wl).</summary>
    internal interface IScriptOperation : ICallOperation { }
    /// <summary>A formatter (service 2).</summary>
    internal interface IFormatter { }
    /// <summary>An item formatter (service 3).</summary>
    internal interface IItemFormatter { }
    /// <summary>A feed formatter (service 4): the text of a feed's head, of each item and of its end.</summary>
    internal interface IFeedFormatter
    {
        /// <summary>The head of the feed, from its meta item (title: a title to give it, or null).</summary>
        string wh(FormatterItemView meta, string title);

        /// <summary>The text of one item.</summary>
        string Nm(FormatterItemView item);

        /// <summary>The end of the feed.</summary>
        string Fw();
    }

    /// <summary>A script that can be run (a script file, an inline script, a compiled script: service 5).</summary>
    internal interface IRunnableScript
    {
        /// <summary>What names the script on the stack of renders (its path).</summary>
        object Fj();

        /// <summary>Runs the script in context.</summary>
        void Fl(ScriptContext context);
    }

    /// <summary>A schema that a script group shares by its name sh().</summary>
    internal interface ISharedSchema
    {
        string sh();
    }

    /// <summary>The item under which a shared schema stands in a script group (DeN.W).</summary>
    internal sealed class SharedSchemaItem
    {
        public SharedSchemaItem(ISharedSchema schema)
        {
        }
    }

    /// <summary>A type found for a name (the rro220s side of MelmeTro.RSSTypeInfo).</summary>
    internal sealed class FoundType
    {
        public FoundType(Type type)
        {
            this.N = type;
        }

        /// <summary>The type; null when only its name is known.</summary>
        public Type N;

        /// <summary>The public static method named name (any letter case) taking as many parameters as args holds; null if none.</summary>
        public MethodInfo R(string name, string[] args)
        {
            int count = args == null ? 0 : args.Length;
            foreach (MethodInfo method in this.N.GetMethods(BindingFlags.Public | BindingFlags.Static))
            {
                if (StringHelpers.J(method.Name, name) && method.GetParameters().Length == count)
                    return method;
            }
            return null;
        }
    }

    /// <summary>Finds operation, formatter and script types by name in the add-in assemblies that were scanned.</summary>
    internal sealed class ScriptTypes
    {
        private RSSOneDriveCMachine machine;

        public ScriptTypes(RSSOneDriveCMachine machine)
        {
            this.machine = machine;
        }

        /// <summary>The type named name for service kind (1 operation, 2 formatter, 3 item formatter, 4 feed formatter, 5 compiled script); null if none.</summary>
        public FoundType tP(string name, int kind)
        {
            RSSTypeInfo info = this.machine.GetTypeInfo(name, kind);
            return info == null ? null : new FoundType(info.Type);
        }
    }

    /// <summary>Name helpers of the script engine.</summary>
    internal static partial class DwF
    {
        /// <summary>The name without its prefix ("mirorel:json" gives "json"); null when it has none.</summary>
        public static string Q(string name)
        {
            int colon = name == null ? -1 : name.LastIndexOf(':');
            return colon < 0 ? null : name.Substring(colon + 1);
        }
    }
}
