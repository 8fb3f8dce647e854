/*
 * Reads the first rows of a defined worksheet to derive its column definitions; it registers
 * ColumnDefinitionStep on the reader and copies each parsed row into the shared result item.
 */
using rlo220g;

namespace rlo220g
{
	class SheetColumnsOperation : ColumnsOperationBase, IOperation
	{
		override public void Vs()
		{
			string sheetName;
			sheetName = this.V.GetExtraInfo("other:SheetName");
			string spreadsheet;
			spreadsheet = this.V.GetExtraInfo("other:SpreadsheetID");
			// A table definition without a spreadsheet ID fails with 500 before any request is
			// built.
			if(xa.hw(spreadsheet))
			{
				throw ErrorBuilder.k("500", "A worksheet could not be found that matches the definition of the define table [{0}]", t);
			}

			A1Range range;
			range = this.d();
			int rowScanDepth;
			rowScanDepth = xa.wS(((OperationBase)this).N.yG("RowScanDepth"), 100);
			if(!this.cum)
			{
				rowScanDepth--;
			}
			// The read is capped at RowScanDepth rows (default 100), one fewer when cum is false:
			// a depth of 99 with a range.g() of 500 calls range.m(99 + range.d()).
			if(range.g() > rowScanDepth)
			{
				range.m(rowScanDepth + range.d());
			}
			this.S = "/json/values";
			this.cuh = this.B() + "?" + SheetRequestBase.v(((OperationBase)this).N);
			((OperationBase)this).N.qK("sheetname", sheetName);
			((OperationBase)this).N.qK("range", range.H());
			string pk;
			pk = xa.wO(((OperationBase)this).N.yG("primaryKeyIdentifier"), "id");
			((OperationBase)this).N.qK("PrimaryKey", pk);
			((OperationBase)this).N.qK("transform:pushdummy", "true");
			((OperationBase)this).N.qK("transform:respectcase", "true");
			((JsonRequestOperation)((OperationBase)this).d).C(new ColumnDefinitionStep(true));
			((OperationBase)this).F.ys().tO(true);
		}
		
		override public void fs(jcx rs)
		{
			RowHelpers.o(rs, ((OperationBase)this).F.ys());
			((OperationBase)this).F.yr();
		}
	}
}
