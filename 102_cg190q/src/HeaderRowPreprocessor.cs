/*
 * Turns the first row into a name-to-position map and attaches that map to every row. The first
 * row passed to Xr fills columnMap, with "rows@next" at position 0 and header values from position
 * 1 on. List values expand into one column each, blank values take their name from o, and repeated
 * names get a numeric suffix. Later rows only reuse the map. Xg() reports whether "header" was
 * set, while Xr() and Xy() report whether the latest row was the header row. Xe adds a dummy row
 * when "transform:pushdummy" is set and no row came after the header.
 */
using System;
using EvdeFen.Sql;

namespace cg190q {
    internal class HeaderRowPreprocessor : RowPreprocessor {
        protected internal bool e;
        private bool hasHeader;
        private bool pushDummy;
        private bool isHeaderRow;
        private AVV columnMap;
        private AVV nameCounts;
        private bool respectCase;
        public override void Xg(OperationContext context) {
            this.hasHeader = TextHelpers.Ey(context.ON("header"), false);
            pushDummy = TextHelpers.Ey(context.ON("transform:pushdummy"), false);
            columnMap = new AVV();
            nameCounts = new AVV();
            e = false;
            respectCase = TextHelpers.Ey(context.ON("transform:respectcase"), false);
        }
        public override void Xr(NamedValueRow row) {
            // The map is empty only before the first row, because even that row adds "rows@next",
            // so exactly the first row is treated as the header.
            if (columnMap.G() == 0) {
                isHeaderRow = true;
                int position = 0;
                columnMap.u("rows@next", position++);
                foreach (object item in row.Or()) {
                    object value = item;
                    if (value is string) {
                        value = TextHelpers.Jl(TextHelpers.Jz((string)value));
                    }
                    // With the default o, the first blank header is named "" and later blanks
                    // become "1", "2" and so on through the duplicate rule.
                    if (value == null || (value is string && ((string)value).Length == 0)) {
                        AddColumn(this.o(position), position++);
                    } else if (value is AVo) {
                        foreach (object name in (AVo)value) {
                            AddColumn((string)name, position++);
                        }
                    } else {
                        AddColumn((string)value, position++);
                    }
                }
            } else {
                isHeaderRow = false;
                // Any row after the header cancels the dummy row that Xe would otherwise push.
                pushDummy = false;
            }
            // Only when e is set are columns added for values beyond the size of the map, each
            // named by k at its own index.
            if (columnMap.G() < row.Or().Count && e) {
                for (int index = columnMap.G(); index < row.Or().Count; index++) {
                    AddColumn(k(index), index);
                }
            }
            // Every row, the header included, receives the same map.
            row.pU(columnMap);
        }
        protected internal virtual string k(int position) {
            string result = null;
            return result;
        }
        private void AddColumn(string name, int position) {
            if (!respectCase) {
                name = name.ToLower();
            }
            // Counts are keyed in lower case, so names that differ only by case collide even when
            // respectcase keeps the original case.
            if (nameCounts.ContainsKey(name.ToLower())) {
                int count = (int)nameCounts.v(name.ToLower());
                string uniqueName = MakeUniqueName(name, count);
                // Example: headers title, title, title give title, title1 and title2; a later
                // header title1 is already counted as 2, so it becomes title12.
                while (nameCounts.ContainsKey(uniqueName.ToLower())) {
                    uniqueName = MakeUniqueName(name, ++count);
                }
                columnMap.u(uniqueName, position);
                // Both the base name and the generated name record the next suffix to try.
                nameCounts.u(name.ToLower(), count + 1);
                nameCounts.u(uniqueName.ToLower(), count + 1);
            } else {
                columnMap.u(name, position);
                nameCounts.u(name.ToLower(), 1);
            }
        }
        private string MakeUniqueName(string name, int count) {
            string result = name + count;
            return result;
        }
        protected internal virtual string o(int position) {
            string result = "";
            return result;
        }
        public override bool Xg() {
            bool result = this.hasHeader;
            return result;
        }
        public override bool Xr() {
            bool result = isHeaderRow;
            return result;
        }
        public override bool Xy() {
            bool result = isHeaderRow;
            return result;
        }
        public override void Xe(OperationContext context) {
            if (pushDummy) {
                AVo dummy = new AVo();
                // One "a" is added per map entry, so the count includes "rows@next".
                for (int index = 0; index < columnMap.Count; index++) {
                    dummy.Add("a");
                }
                context.OV().pV(dummy);
            }
        }
    }
}
