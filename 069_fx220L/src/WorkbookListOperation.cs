/*
 * Runs DriveItemListOperation passes on one context, sharing driveIdTracker through the
 * "driveidtracker" entry. A page token of ListingSharedDocuments runs only the shared-documents
 * pass. Otherwise it runs the drive pass, possibly a personal-drive pass, and for a first-page
 * workbooks query with ckw it queues that token as the next page.
 */
using EvdeFen.Sql;
using EvdeFen.Http;
using EvdeFen.XPath;
using EvdeFen;

namespace fx220L {
  internal class WorkbookListOperation : WorksheetOperationBase, IOperation {
    public void aI(OperationContext context) {
      x(context);
      string nextPage = ckg.GV("rows@next");
      if (bh.GF(nextPage, "ListingSharedDocuments")) {
        ckg.TG("ListingSharedDocuments", "true");
        ckg.TG("rows@next", "");
        context.Be((IOperation)new DriveItemListOperation(), ckg);
      }
      else {
        context.BV("driveidtracker", driveIdTracker);
        context.Be((IOperation)new DriveItemListOperation(), ckg);
        // The personal-drive pass is skipped for ckx queries and when ckw is off. It is also
        // skipped when Drive, SharepointURL and User all pass the bh.GX check and cky is false.
        bool listPersonalDrive = !ckx && ckw && !(bh.GX(ckg.GV("Drive")) && bh.GX(ckg.GV("SharepointURL")) && bh.GX(ckg.GV("User")) && !cky);
        if (listPersonalDrive) {
          ckg.TG("RetrievePersonalDrive", "true");
          context.Be((IOperation)new DriveItemListOperation(), ckg);
        }

        if (bh.GX(nextPage) && cki != null && bh.GF(cki.GetStatement().GetTableName(), "workbooks") && ckw) {
          IPageTokenSink pageProvider = (IPageTokenSink)context.Gc("PageProvider");
          pageProvider.Ie("ListingSharedDocuments");
        }
      }
    }

    public string au() {
      string result = null;
      return result;
    }

    protected internal AYU<string> driveIdTracker = new AYU<string>();
  }
}
