/*
 * Lets callers pass one path string to a BlobRestClient. NUe.j fills a folder buffer and an item
 * buffer from each path, r rejects an empty folder with 604 and passes it to y, and the item then
 * goes to the base call that fits. Folder-style calls first send itemName through the same Rd/y
 * step with "/". The public field H is true only during the probe m and the listing inside w, and
 * NRO's Q and gg forward nothing to the listener while it is set.
 */
using System;

namespace rxo240o
{
    internal sealed class NAU : BlobRestClient
    {
        public bool H;

        public NAU(Object first, Object second) : base(first, second) { H = false; }

        /// <summary>
        /// Returns true when z(name) succeeds; an ComponentException error counts as "not found", and H stays true
        /// only for the length of the probe.
        /// </summary>
        private bool m(String name)
        {
            bool retval = false;
            H = true;
            try {
                z(name);
                retval = true;
            }
            catch (ComponentException) {
            }
            H = false;
            return retval;
        }

        private void r(TextBuffer folderPath)
        {
            if (folderPath.d() == 0) {
                throw new ComponentException(604, "RemotePath must be specified.");
            }
            y(folderPath.m());
        }

        public void a(String path)
        {
            TextBuffer folderPath = new TextBuffer();
            TextBuffer itemName = new TextBuffer();
            NUe.j(path, folderPath, itemName, true);
            r(folderPath);
            if (itemName.d() == 0) {
                throw new ComponentException(604, "Invalid file name.");
            }
            eO(itemName.m(), 0);
        }

        public void I(String path)
        {
            TextBuffer folderPath = new TextBuffer();
            TextBuffer itemName = new TextBuffer();
            NUe.j(path, folderPath, itemName, true);
            r(folderPath);
            if (itemName.d() == 0) {
                throw new ComponentException(604, "Invalid file name.");
            }
            F(itemName.m());
        }

        // find first matching file
        public void j(String path, bool recursive)
        {
            TextBuffer folderPath = new TextBuffer();
            TextBuffer itemName = new TextBuffer();
            NUe.j(path, folderPath, itemName, true);
            if (folderPath.d() == 0) {
                do {
                    t();
                } while (((ComponentBase)this).X(u()) > 0);
            } else {
                // The folder is non-empty in this branch, so y is called directly rather than
                // through r.
                y(folderPath.m());
                // A non-recursive search passes "/" to G before listing, and the finally block
                // below passes "" back.
                if (!recursive) {
                    G("/");
                }
                // set search mask
                if (itemName.d() > 0) {
                    if (!itemName.Rd("/")) {
                        itemName.y("/");
                    }
                    base.H(itemName.m());
                    p(true);
                }
                // The finally block restores G(""), base.H("") and p(false) even when a G() call
                // throws, so one search's settings don't carry into the next.
                try {
                    do {
                        G();
                    } while (((ComponentBase)this).X(n()) > 0);
                }
                finally {
                    G("");
                    // reset search mask
                    base.H("");
                    p(false);
                }
            }
        }

        public void k(String path)
        {
            TextBuffer folderPath = new TextBuffer();
            TextBuffer itemName = new TextBuffer();
            NUe.j(path, folderPath, itemName, true);
            r(folderPath);
            // An empty item name calls I() instead of d(itemName, 0, -1L).
            if (itemName.d() == 0) {
                I();
            } else {
                if (!itemName.Rd("/")) {
                    itemName.y("/");
                }
                d(itemName.m(), 0, -1L);
            }
        }

        public void w(String path)
        {
            TextBuffer folderPath = new TextBuffer();
            TextBuffer itemName = new TextBuffer();
            NUe.j(path, folderPath, itemName, true);
            r(folderPath);
            if (itemName.d() == 0) {
                s();
            } else {
                if (!itemName.Rd("/")) {
                    itemName.y("/");
                }
                // H stays true while listing under the item's mask so that NRO does not report
                // these entries to the listener; the finally block clears both H and the mask even
                // on failure.
                H = true;
                try	{
                    // set search mask
                    base.H(itemName.m());
                    do {
                        G();
                    } while (((ComponentBase)this).X(n()) > 0);
                }
                finally {
                    H = false;
                    base.H("");
                }
                // Each listed entry whose NE() value fails itemName.Rq is passed to eO, and
                // itemName itself follows after the loop. For example, with two such entries p and
                // q, eO gets p, then q, then itemName.
                for (int i = 0; i < E().Count; i++) {
                    String item = ((NUR)(E()[i])).NE();
                    if (!itemName.Rq(item))
                        eO(item, 0);
                }
                eO(itemName.m(), 0);
            }
        }

        // upload new file
        public void V(String path)
        {
            TextBuffer folderPath = new TextBuffer();
            TextBuffer itemName = new TextBuffer();
            NUe.j(path, folderPath, itemName, true);
            r(folderPath);
            if (itemName.d() == 0) {
                throw new ComponentException(604, "Cannot upload files to the root of an AzureBlob account.");
            }


            // Because && short-circuits, no probe is made when C is true. Unlike NAR.q, nothing is
            // called on an existing item before d runs.
            if (!C && m(itemName.m()))
            {
                throw new ComponentException(608, "Item with the same name already exists.");
            }
            
            d(itemName.m(), 0, -1L);
        }

        //rename 
        public void p(String sourcePath, String targetPath)
        {
            TextBuffer sourceFolder = new TextBuffer();
            TextBuffer sourceName = new TextBuffer();
            TextBuffer targetFolder = new TextBuffer();
            TextBuffer targetName = new TextBuffer();
            NUe.j(sourcePath, sourceFolder, sourceName, true);
            NUe.j(targetPath, targetFolder, targetName, true);
            // Both folders go through r, target first, so an empty target folder fails before the
            // source folder or either name is checked.
            r(targetFolder);
            r(sourceFolder);
            if (sourceName.d() == 0) {
                throw new ComponentException(604, "Invalid file name.");
            }

            if (targetName.d() == 0)
            {
                throw new ComponentException(604, "Invalid file name.");
            }
            b(sourceName.m(), targetName.m(), targetFolder.m());
        }
    }
}
