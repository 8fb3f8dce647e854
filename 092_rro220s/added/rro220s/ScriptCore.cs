using System;
using System.Collections;
using System.Reflection;
using MelmeTro;

namespace rro220s
{
    /// <summary>An operation (service 1) that a script calls.</summary>
    internal interface cw { }
    /// <summary>A formatter (service 2).</summary>
    internal interface hIo { }
    /// <summary>An item formatter (service 3).</summary>
    internal interface Dtt { }
    /// <summary>A feed formatter (service 4).</summary>
    internal interface Dts { }
    /// <summary>A compiled script (service 5).</summary>
    internal interface Dlk { }

    /// <summary>A schema that a script group shares by its name sh().</summary>
    internal interface oP
    {
        string sh();
    }

    /// <summary>The item under which a shared schema stands in a script group (DeN.W).</summary>
    internal sealed class DlP
    {
        public DlP(oP schema)
        {
        }
    }

    /// <summary>A type found for a name (the rro220s side of MelmeTro.RSSTypeInfo).</summary>
    internal sealed class DFl
    {
        public DFl(Type type)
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
                if (Dou.J(method.Name, name) && method.GetParameters().Length == count)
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
        public DFl tP(string name, int kind)
        {
            RSSTypeInfo info = this.machine.GetTypeInfo(name, kind);
            return info == null ? null : new DFl(info.Type);
        }
    }

    /// <summary>What the scripts of one group share: the names of the shared schemas.</summary>
    internal sealed class ScriptGroup
    {
        public huY<string> cht = new huY<string>();
    }

    /// <summary>The context a script runs in: its types, its group and its items by name.</summary>
    internal partial class DNl
    {
        private ScriptTypes types;

        public DNl(ScriptTypes types, ScriptGroup group)
        {
            this.types = types;
            this.m = group;
        }

        public ScriptGroup m;

        /// <summary>Items by name.</summary>
        public Hashtable r = new Hashtable();

        public ScriptTypes d()
        {
            return this.types;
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
