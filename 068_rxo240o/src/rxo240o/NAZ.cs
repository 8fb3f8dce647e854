/*
 * Maps slash-separated paths to item ids on a store where children are found by their parent's id,
 * and runs path-based operations once the id is known. Two parallel lists, cachedPaths and
 * cachedIds, hold matching entries at the same index, seeded with "/" for the id fetched for
 * "root". ResolveId resolves the parent path first, then lists the parent's children with a query
 * of the form '<id>' in parents, caching every child path it sees until the target matches. Each
 * public operation resolves an id, calls a base method with it, and then adds or drops cache
 * entries so that later lookups match the store.
 */
using System.Data.Common;
using System.IO;
using evdefen.util;

namespace rxo240o {
	internal sealed class NAZ : GoogleDriveClient {
		private Nxe eventSink;
		public bool v;
		/// <summary>
		/// Parallel to cachedPaths: entry i here is the id for path i there, so every add and
		/// remove must touch both lists at the same index.
		/// </summary>
		private TextList cachedIds = new TextList();
		private TextList cachedPaths = new TextList();

		public NAZ(object owner, object context, Nxe sink): base(owner, context) {
			this.eventSink = sink;
			this.v = false;
		}

		protected internal override void OD(hZi item) {
			// With no sink supplied, items are dropped.
			bool noSink = this.eventSink == null;
			if(!noSink){
				this.eventSink.m(item);
			}
		}

		private void ResetPathCache() {
			this.cachedIds.o();
			cachedPaths.o();
			NxR root = new NxR();
			// The id that q fills into root is stored as the id of "/".
			q("root", "id", root);
			this.cachedIds.p(root.t());
			cachedPaths.p("/");
		}

		private void CachePath(string path, string id) {
			// The first id cached for a path wins; a later call with the same path leaves the
			// existing id in place.
			bool known = cachedPaths.I(path) >= 0;
			if(!known){
				cachedPaths.p(path);
				this.cachedIds.p(id);
			}
		}

		private void RemoveCachedPath(string path, bool recursive) {
			TextBuffer cachedPath;
			int index , found;
			bool skip = !recursive;
			if(!skip){
				cachedPath = new TextBuffer();
				for(index = 0; index < cachedPaths.w(); index++){
					cachedPath.p(cachedPaths.w(index));
					// Recursive mode removes every entry whose path satisfies RH(path), not just
					// the exact path.
					skip = !cachedPath.RH(path);
					if(!skip){
						cachedPaths.n(index);
						this.cachedIds.n(index);
						// Stepping back re-checks the slot, because removal shifts the next entry
						// into it.
						index--;
					}
				}
			}else{
				found = cachedPaths.I(path);
				skip = found <= -1;
				if(!skip){
					cachedPaths.n(found);
					this.cachedIds.n(found);
				}
			}
		}

		private void LookupCachedId(string path, TextBuffer id) {
			int index;
			// A path for which X returns zero is looked up as "/".
			bool skip = !(((ComponentBase)this).X(path) == 0);
			if(!skip){
				path = "/";
			}
			index = cachedPaths.I(path);
			skip = index <= -1;
			if(!skip){
				// On a miss, id is left untouched, so callers detect failure by id.d() staying
				// zero.
				id.p(this.cachedIds.w(index));
			}
		}

		private void ResolveId(string path, TextBuffer id, bool refresh) {
			TextBuffer parentPath , fileName , childPath , query;
			bool found;
			bool hasMore;
			NxR entry;
			TextBuffer message;
			// The cache is rebuilt only when refresh is requested or it is empty; recursive calls
			// pass false so it is not reset again mid-walk.
			bool skip = !refresh && cachedPaths.w() != 0;
			if(!skip){
				try{
					ResetPathCache();
				}finally{
				}
			}
			LookupCachedId(path, id);
			skip = !(id.d() == 0);
			if(!skip){
				parentPath = new TextBuffer();
				fileName = new TextBuffer();
				childPath = new TextBuffer();
				NUe.j(path, parentPath, fileName, false);
				// Resolving the parent first means each ancestor level is listed and cached on the
				// way down.
				ResolveId(parentPath.m(), id, false);
				// An unresolved parent returns here with id still empty.
				skip = id.d() <= 0;
				if(!skip){
					query = new TextBuffer();
					E().Clear();
					query.V('\'');
					query.y(id.m());
					query.y("' in parents");
					E("q", query.m());
					found = false;
					do{
						try{
							a();
						}finally{
						}
						for(int index = 0; index < y().Count; index++){
							entry = (NxR)y()[index];
							// Overwrites the buffer with the parent path before appending "/" and
							// the child's name, so each child is cached under its full path.
							childPath.p(parentPath.m());
							childPath.V('/');
							childPath.y(entry.d());
							CachePath(childPath.m(), entry.t());
							skip = !childPath.Rq(path);
							if(!skip){
								id.p(entry.t());
								found = true;
								break;
							}
						}
						hasMore = ((ComponentBase)this).X(u()) > 0;
					}while(hasMore);
					skip = found;
					if(!skip){
						// The id is cleared before throwing 604, so callers that catch the error
						// see it as empty.
						id.G();
						message = new TextBuffer();
						message.p("File not found: ");
						message.y(path);
						throw new ComponentException(604, message.m());
					}
				}
			}
		}

		public void y(string path) {
			TextBuffer id = new TextBuffer();
			ResolveId(path, id, false);
			bool skip = id.d() <= 0;
			if(!skip){
				// Only the exact path is dropped from the cache here; H uses recursive removal.
				n(id.m());
				RemoveCachedPath(path, false);
			}
		}

		public void E(string path) {
			TextBuffer id = new TextBuffer();
			ResolveId(path, id, false);
			bool skip = id.d() <= 0;
			if(!skip){
				q(id.m(), "");
			}
		}

		public bool G(string path) {
			TextBuffer id = new TextBuffer();
			try{
				ResolveId(path, id, false);
			}catch(ComponentException){
			}
			bool exists = id.d() > 0;
			return exists;
		}

		public void I(string path) {
			TextBuffer id = new TextBuffer();
			try{
				// v is true only while this method resolves its id; finally clears it even when
				// ResolveId throws.
				this.v = true;
				ResolveId(path, id, false);
			}finally{
				this.v = false;
			}
			TextBuffer query;
			bool skip = id.d() <= 0;
			if(!skip){
				query = new TextBuffer();
				E().Clear();
				query.V('\'');
				query.y(id.m());
				query.y("' in parents");
				E("q", query.m());
				do{
					a();
					skip = ((ComponentBase)this).X(u()) > 0;
				}while(skip);
			}
		}

		public void m(string path, string name) {
			TextBuffer id = new TextBuffer();
			ResolveId(path, id, false);
			string newId;
			NxR entry;
			TextBuffer childPath;
			bool skip = id.d() <= 0;
			if(!skip){
				entry = new NxR();
				childPath = new TextBuffer();
				// s returns the new item's id, and q then fetches that item so its name and id can
				// be cached under path.
				newId = s(name, id.m());
				q(newId, "*", entry);
				childPath.p(path);
				childPath.V('/');
				childPath.y(entry.d());
				CachePath(childPath.m(), entry.t());
			}
		}

		public void H(string path) {
			TextBuffer id = new TextBuffer();
			ResolveId(path, id, false);
			bool skip = id.d() <= 0;
			if(!skip){
				n(id.m());
				RemoveCachedPath(path, true);
			}
		}

		public void I(string path, string newName) {
			TextBuffer id = new TextBuffer();
			ResolveId(path, id, false);
			NxR entry;
			TextBuffer parentPath , fileName;
			bool skip = id.d() <= 0;
			if(!skip){
				entry = new NxR();
				parentPath = new TextBuffer();
				fileName = new TextBuffer();
				q(id.m(), "*", entry);
				entry.a(newName);
				y().Clear();
				y().Add(entry);
				V(entry.t());
				// The old path is dropped and the item is recached under its parent path plus the
				// name now stored in entry.
				RemoveCachedPath(path, false);
				NUe.j(path, parentPath, fileName, false);
				parentPath.V('/');
				parentPath.y(entry.d());
				CachePath(parentPath.m(), entry.t());
			}
		}

		public void w(string path, string fileName) {
			TextBuffer id = new TextBuffer();
			X(true);
			this.Oe(5242880);
			ResolveId(path, id, false);
			string newId;
			NxR parent , created;
			TextBuffer childPath;
			bool skip = id.d() <= 0;
			if(!skip){
				parent = new NxR();
				created = new NxR();
				childPath = new TextBuffer();
				y().Clear();
				parent.Kr(id.m());
				y().Add(parent);
				newId = j(fileName, "");
				y().Clear();
				q(newId, "*", created);
				childPath.p(path);
				childPath.V('/');
				childPath.y(created.d());
				CachePath(childPath.m(), created.t());
			}
		}

		public void d(string sourcePath, string targetPath) {
			TextBuffer sourceId = new TextBuffer();
			TextBuffer targetParentId = new TextBuffer();
			ResolveId(sourcePath, sourceId, false);
			TextBuffer targetParent , targetName;
			bool skip = sourceId.d() <= 0;
			if(!skip){
				targetParent = new TextBuffer();
				targetName = new TextBuffer();
				NUe.j(targetPath, targetParent, targetName, false);
				// F prefixes the target parent with "/" before it is resolved.
				targetParent.F("/%s", new object[] { targetParent.m() });
				ResolveId(targetParent.m(), targetParentId, false);
				// The source id, the target name and the resolved target parent id go to y
				// together.
				y(sourceId.m(), targetName.m(), targetParentId.m());
			}
		}

	}
}
