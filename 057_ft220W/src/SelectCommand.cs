using System;
using EvdeFen.Sql;
using System.Data.CData.ActCRM;
namespace ft220W
{
    internal class SelectCommand : EgC, ENJ
    {
        private dQB<string, string> fieldMap = new dQB<string, string>();
        private dQh computedFields = new dQh();
        private dQh outputColumns = new dQh();
        private int birthdayIndex = -1;

        private int rowCount;

        private ENh iterator;

        private dQh rowColumns;

        private bool hasInvalidId;

        public void hV(ENQ f)
        {
            this.A(f);
            base.Q.Q();
            ThT stateStore = (ThT)f.aK("statestore");
            IteratorState iteratorState = (IteratorState)stateStore.qd("iterator");
            if (iteratorState != null)
            {
                this.iterator = iteratorState.X;
            }
            if (this.iterator != null && oCm.Ah(base.Y.hr("rows@next")))
            {
                return;
            }
            if (this.iterator != null)
            {
                if (this.iterator.MU())
                {
                    this.ReadRows();
                    return;
                }
            }
            else
            {
                string session = base.g.GetConnectionProperty("_session");
                if (!oCm.Ah(session))
                {
                    base.Y.Tf("token", session);
                }
                string url = base.q + ((QueryParserBase)(object)base.Q).E();
                this.computedFields = base.Q.F();
                MapFieldNames(this.fieldMap);
                base.Y.Tf("url", url);
                base.Y.Tf("repeatElementXPath", "/json");
                base.Y.Tf("requestType", "GET");
                this.iterator = base.a.TT((ENJ)(object)new Egd(), base.Y);
                this.iterator.hq(1);
                this.iterator.hS(base.cmj);
                int timeout = oCm.bC(base.Y.hr("Timeout"), 300);
                this.iterator.hp(timeout > 300 ? timeout : 300);
                iteratorState = new IteratorState();
                iteratorState.X = this.iterator;
                stateStore.wK("iterator", iteratorState);
                this.ReadRows();
            }
        }

        private void ReadRows()
        {
            while (this.iterator.MU() && this.rowCount < base.cmj)
            {
                ENI row = this.iterator.Mb();
                this.rowCount++;
                ProcessRow(row);
            }
        }

        private void ProcessRow(ENI e)
        {
            if (this.rowColumns == null)
            {
                this.rowColumns = (dQh)e.dK();
                lock (this.rowColumns)
                {
                    oYo.kn(this.rowColumns, this.fieldMap);
                    AddComputedFields();
                    oYo.P(this.rowColumns, base.T, base.N.GetStatement(), this.outputColumns, "OTHER:MIRRORTOOUTPUT");
                }
                if (this.rowColumns.ContainsKey("birthday"))
                {
                    this.birthdayIndex = (int)this.rowColumns.Q("birthday");
                }
            }
            dQo values = (dQo)e.dZ();
            oYo.k(this.rowColumns, values, this.outputColumns);
            if (this.rowColumns.ContainsKey("id"))
            {
                int idIndex = (int)this.rowColumns.Q("id");
                if (values.B() > idIndex && ((string)values.v(idIndex)).Contains("is not valid for "))
                {
                    this.hasInvalidId = true;
                }
            }
            if (this.birthdayIndex > -1)
            {
                string birthday = (string)values.v(this.birthdayIndex);
                if (!oCm.Ah(birthday))
                {
                    values.C(this.birthdayIndex, dEU.L(birthday, 0, 10));
                }
            }
            if (this.rowCount == base.cmj)
            {
                e.Tf("rows@next", oCm.j());
            }
            if (this.hasInvalidId)
            {
                this.iterator.Mc();
            }
            else
            {
                this.iterator.hd(base.a);
            }
        }

        private void MapFieldNames(dQB<string, string> f)
        {
            foreach (ColumnInfo columnInfo in this.w.i())
            {
                string extraInfo = columnInfo.GetExtraInfo("OTHER:FIELDNAME");
                if (!oCm.Ah(extraInfo) && !oCm.VU(extraInfo, columnInfo.GetColumnName()))
                {
                    f.R(columnInfo.GetColumnName(), oCm.fB(extraInfo));
                }
                if (!oCm.Ah(columnInfo.GetExtraInfo("OTHER:AGGREGATE")))
                {
                    oYo.s(columnInfo, base.Y, "OTHER:AGGREGATE", "AGGREGATEXPATHS#", "AGGREGATENAMES#");
                }
            }
        }

        private void AddComputedFields()
        {
            int index = this.rowColumns.R();
            dQw names = this.computedFields.v();
            while (names.VI())
            {
                string name = (string)names.eZ();
                string value = (string)this.computedFields.Q(name);
                if (!oCm.Ah(value))
                {
                    this.rowColumns.i(name.ToLower(), index);
                    this.outputColumns.i((object)index, value);
                    index++;
                }
            }
        }

        public string Mg()
        {
            return "";
        }
    }
}
