/*
 * Extends JsonEventParser to produce rows from the home JSON and to give each folder a
 * slash-joined path under its workspace. When WK.a matches the current path against one of the
 * five entries in paths, w calls o to turn the pending nodes into rows. In o, a row with a folders
 * id becomes a folder row and is pushed onto folderStack. A row with a workspaces id records the
 * workspace and clears the stack. Any other row takes the folder values of the top folder. h
 * counts folder objects closed under /folders, and w pops that many folders after each drain.
 */
using System;
using EvdeFen.Data;

namespace bs220P
{
    class HomeJsonParser : JsonEventParser
    {
        /// <summary>
        /// The top entry is the innermost open folder. Its stored path is the prefix for any folder
        /// nested inside it.
        /// </summary>
        private RowStack folderStack = new RowStack();
        /// <summary>
        /// h increments this and w decrements it.
        /// </summary>
        private int openFolders = 0;
        /// <summary>
        /// Index 0 holds the current workspace id and index 1 its name. Both are set together from
        /// a workspace row.
        /// </summary>
        private String[] workspace = new String[2];
        public HomeJsonParser(OperationContext connection) : base(connection) { akd.O(true); }
        public override void w(String json)
        {
            base.w(json);
            try
            {
                String json1 = akf.k(I);
                foreach (String path in paths)
                {
                    if (WK.a(json1, path, true))
                    {
                        akd.U();
                        o();
                        akd.g("/json");
                        // Pops one folder for each folder object closed since the last drain, and
                        // stops early if the stack runs empty.
                        while (openFolders > 0 && !folderStack.l()) { ((RowStack)folderStack).B(); openFolders--; }
                        break;
                    }
                }
            }
            catch (System.Exception e) { ((Kt)this).B = e; }
        }
        protected internal override void Z(String path, bool textPathField)
        {
            string json = akf.k(I);
            // start is the index of the second-to-last '/'. For example, in "/json/a/b" the last
            // '/' is at 7 and the one before it at 5, so start is 5.
            int start = json.LastIndexOf("/", json.LastIndexOf("/") - 1);
            string segment = Cxg.C(json, start + 1);
            foreach (String bit in paths)
            {
                if (WK.q(segment, Cxg.C(bit, 1), true))
                {
                    akd.O(json, WK.yg(segment, "/", String.Concat(akd.r())), ake);
                    break;
                }
            }
        }
        protected internal override void o()
        {
            while (akd.D())
            {
                CgM node = akd.Y();
                if (!node.E())
                {
                    Record row;
                    row = akm.PJ(); char k = akd.r();
                    String lastKey = "workspaces" + k;
                    row.PZ(true);
                    row.JF(node);
                    row.Jm(akd.J());
                    //folders.id
                    if (!WK.hq(row.Pi("folders" + k + "id")))
                    {
                        AddFolder(row, lastKey);
                    }
                    //workspaces.id
                    else if (!WK.hq(row.Pi(lastKey + "id")))
                    {
                        // A workspace row resets the folder context: later items receive this id,
                        // and top-level folders start their path with this name.
                        this.workspace[0] = row.Pi(lastKey + "id");
                        this.workspace[1] = row.Pi(lastKey + "name");
                        folderStack.V(); //destroy the folder objects
                    }
                    else AddItem(row, lastKey);
                    akm.PK();
                }
            }
        }
        //folders
        private void AddFolder(Record row, String lastKey)
        {
            String value = row.Pi("folders.name");
            String key = "folders" + akd.r() + "Path";
            // A nested folder's path is its parent's path, then "/", then its name. A top-level
            // folder starts from the workspace name. For example, workspace "Team" and folder "Q1"
            // give "Team/Q1", and a subfolder "Jan" then gives "Team/Q1/Jan".
            if (!folderStack.l())
            {
                row.tP(key, ((Record)((RowStack)folderStack).O()).Pi(key) + "/" + value);
            }
            else
            {
                row.tP(key, (WK.hq(this.workspace[1]) ? "" : this.workspace[1] + "/") + value);
            }
            // A separate copy, holding the new path, goes onto the stack so that later subfolders
            // and items can read this folder's values.
            Record copy = akm.Ph();
            copy.PZ(true);
            WK.yw(row, copy, true);
            ((RowStack)folderStack).Y(copy);
            if (!WK.hq(this.workspace[0])) row.tP(lastKey + "id", this.workspace[0]);
            row.tP("isFolderObject", "true");
        }
        private void AddItem(Record row, String lastKey)
        {
            // Items outside any folder only receive the workspace id.
            if (!folderStack.l())
            {
                Record folder = (Record)((RowStack)folderStack).O();
                CopyFolderValues(folder, row);
            }
            if (!WK.hq(this.workspace[0])) row.tP(lastKey + "id", this.workspace[0]);
        }
        //folders
        private void CopyFolderValues(Record first, Record row)
        {
            // Copies the folders-prefixed values of the stack's top folder into the row, but only
            // for keys the row has no value for.
            String key;
            for (int i = 0, j; i < first.PQ().Length; i++)
            {
                key = first.PQ()[i];
                for (j = 0; j < first.PQ(key); j++)
                {
                    if (row.PQ(key) == 0 && key.StartsWith("folders" + akd.r()))
                    {
                        row.eP(key, first.tL(key, j), j);
                    }
                }
            }
        }

        public override void h(String txt)
        {
            String json1 = akf.k(I);
            base.h(txt);
            // Counts each "}" closed under /folders, so that w knows how many folders to pop.
            if (txt.Equals("}") && WK.a(json1, "/folders", true)) openFolders++;
        }
        /// <summary>
        /// Z compares path segments with these entries after dropping the leading slash.
        /// </summary>
        private static String[] paths = new String[] { "/sheets", "/reports", "/templates", "/folders", "/workspaces" };
    }
}
