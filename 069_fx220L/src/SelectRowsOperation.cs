/*
 * Reads worksheet rows one page at a time, with the page size taken from the PageSize property and
 * capped at 20000. Without a rows@next link, it only sets the page size and offset on the
 * QueryPageProvider and calls Ie; no row request is sent. With a link, it decodes the offset from
 * the link, limits the page to the sheet's last row and any range limit, and requests the address
 * that p builds. aj then sees each returned row. aj counts the rows and, when a full page has
 * arrived, hands Ie the offset of the next page as a string.
 */
using System;
using System.Data.Common;
using System.Security.Cryptography;
using System.Net.Sockets;
using EvdeFen.Sql;
using EvdeFen.Internal;

namespace fx220L {
    //Get Action

  internal class SelectRowsOperation : WorksheetOperationBase, IOperation, IRowTaker {
    
    IPageTokenSink psPageProvider;
    
    private int rows = 0;
    private int pageOffset = 0;
    private string nextLink;
    private int maxLetterRange;
    
    public void aI(OperationContext batchRow) {
      x(batchRow);
      EvdeFen.Sql.ColumnInfo rowidColumnInfo = ckj.W(0);
      psPageProvider = (IPageTokenSink) (ckh.Gc("PageProvider"));
      nextLink = ckg.GV("rows@next");
      ckt = N.Ik("PageSize", 20000);
      // A value of -1 or anything above 20000 becomes 20000. For example, a PageSize of 50000
      // gives pages of 20000 rows.
      if (ckt == -1 || ckt > 20000) {
        ckt = 20000;
      }
      
      if (bh.GX(nextLink)) {
        pageOffset = ckp;
        ((QueryPageProvider)(object)psPageProvider).W(ckt);
        ((QueryPageProvider)(object)psPageProvider).l(pageOffset);
        this.p(ckg, q);
        psPageProvider.Ie("foo");
      }else {
        int[] pageSize = new int[1];
        // QueryPageProvider.x decodes the offset from the link. The pageSize array is filled as an
        // out value and is not read again here.
        pageOffset = QueryPageProvider.x(this.nextLink, pageSize);
        int minIndex = pageOffset;
        // For example, offset 100 with ckt 20000 asks for rows 100 to 20099, before that span is
        // cut down to the last row.
        int maxIndex = pageOffset + ckt - 1;
        
        C();
        string url = C(null) + "/items/" + ckm + "/workbook/worksheets/";
        int lastRow = d(ckh, ckg, url, ckl);
        string maxColumnLetter = rowidColumnInfo.GetExtraInfo("other:lastColumn");
        // A range whose d() is positive can only lower lastRow, never raise it.
        if (a != null && a.d() > 0) {
          lastRow = Math.Min(lastRow, a.d());
        }
        if (maxIndex > lastRow )
        {
          maxIndex = lastRow;
        }
        // When the offset is already past the last row, no request is sent, so aj is never called
        // for this page.
        if (minIndex <= maxIndex)
        {
          //start the index at 1 since we put the headers in the first row
          ckp = bh.H(rowidColumnInfo.GetExtraInfo("OTHER:HEADERINDEX"), 1);
          maxLetterRange = t();
          pEZ cellRange = new pEZ();
          cellRange.cG(url).cG(ckl);
          string rawRange = p(maxColumnLetter, maxIndex, minIndex);
          this.H(cellRange, rawRange, maxLetterRange, maxColumnLetter, "" + lastRow, rowidColumnInfo);
          ckg.TG("url", cellRange.ToString());
          ckg.TG("elementmap:path#", "json/rowIndex");
          ckg.TG("elementmap:name#", "__startrow");
          this.p(ckg, q);			
          ckh.mT(new JsonRequest(), ckg, this);
        }
      }
    }
    
    public void aj(ValueRow forwardOnlyResultSet) {
      // The row position passed to g is the count of rows seen so far, plus the page offset, minus
      // ckp.
      bool removeRow = g(forwardOnlyResultSet, this.rows + pageOffset - ckp, maxLetterRange, ckp);
      
      if (removeRow) {
        ckh.Ge();
      }
      
      rows ++;
      // The test is for equality, so Ie fires at most once per page, and a short final page never
      // announces a next offset.
      if (rows == ckt) {
        psPageProvider.Ie("" + (pageOffset + ckt));
      }
    }
    
    /// <summary>
    /// Formats the range as start column, minIndex, ":", end column, maxIndex. For example, start
    /// column A, minIndex 2, end column F and maxIndex 50 give "A2:F50". The start column is "A"
    /// unless a range with a positive p() is set.
    /// </summary>
    protected internal string p(string maxColumnLetter, int maxIndex, int minIndex) {
      string found0;
      {
        string found;
        {
          object[] temporaryArray0 = new object[5];
          temporaryArray0[0] = (a != null && a.p() > 0) ? CellRange.l(a.p()) : "A";
          temporaryArray0[1] = minIndex;
          temporaryArray0[2] = ":";
          temporaryArray0[3] = bh.GO(maxColumnLetter, "Z");
          temporaryArray0[4] = maxIndex;
          found = String.Format("{0}{1}{2}{3}{4}", temporaryArray0);
        }
        found0 = found;
      }
      return found0;
    }
    
    public string au()
    {
      string found0 = null;
      return found0;
    }
    
  }
}
