using rlo220g;

namespace rlo220g
{
	/// <summary>
	/// Defines a table from a sheet's leading rows, which supply its column names and types.
	/// </summary>
	class SheetColumnsOperation : jDZ, aI
	{
		override public void Vs()
		{
			string sheetName;
			sheetName = this.V.GetExtraInfo("other:SheetName");
			string spreadsheet;
			spreadsheet = this.V.GetExtraInfo("other:SpreadsheetID");
			if(xa.hw(spreadsheet))
			{
				throw YjV.k("500", "A worksheet could not be found that matches the definition of the define table [{0}]", t);
			}

			Yjn range;
			range = this.d();
			int rowScanDepth;
			rowScanDepth = xa.wS(((jDY)this).N.yG("RowScanDepth"), 100);
			// When cum is false the limit is lowered by one, so the header row and data rows
			// together stay within RowScanDepth.
			if(!this.cum)
			{
				rowScanDepth--;
			}
			// Caps the read range at rowScanDepth rows after its start, for example start 1 and
			// depth 100 ends at 101.
			if(range.g() > rowScanDepth)
			{
				range.m(rowScanDepth + range.d());
			}
			this.S = "/json/values";
			this.cuh = this.B() + "?" + SheetRequestBase.v(((jDY)this).N);
			((jDY)this).N.qK("sheetname", sheetName);
			((jDY)this).N.qK("range", range.H());
			string pk;
			pk = xa.wO(((jDY)this).N.yG("primaryKeyIdentifier"), "id");
			((jDY)this).N.qK("PrimaryKey", pk);
			((jDY)this).N.qK("transform:pushdummy", "true");
			((jDY)this).N.qK("transform:respectcase", "true");
			((jZl)((jDY)this).d).C(new YjO(true));
			((jDY)this).F.ys().tO(true);
		}
		
		override public void fs(jcx rs)
		{
			jZr.o(rs, ((jDY)this).F.ys());
			((jDY)this).F.yr();
		}
	}
}
