using System.Data.Common;
using System.IO;
using evdefen.util;

namespace rxo240o {
	internal sealed class NAZ : NAB {
		private Nxe eventSink;
		public bool v;
		private hZJ cachedIds = new hZJ();
		private hZJ cachedPaths = new hZJ();

		public NAZ(object owner, object context, Nxe sink): base(owner, context) {
			this.eventSink = sink;
			this.v = false;
		}

		protected internal override void OD(hZi item) {
			bool noSink = this.eventSink == null;
			if(!noSink){
				this.eventSink.m(item);
			}
		}

		private void ResetPathCache() {
			this.cachedIds.o();
			cachedPaths.o();
			NxR root = new NxR();
			q("root", "id", root);
			this.cachedIds.p(root.t());
			cachedPaths.p("/");
		}

		private void CachePath(string path, string id) {
			bool known = cachedPaths.I(path) >= 0;
			if(!known){
				cachedPaths.p(path);
				this.cachedIds.p(id);
			}
		}

		private void RemoveCachedPath(string path, bool recursive) {
			SAS cachedPath;
			int index , found;
			bool skip = !recursive;
			if(!skip){
				cachedPath = new SAS();
				for(index = 0; index < cachedPaths.w(); index++){
					cachedPath.p(cachedPaths.w(index));
					skip = !cachedPath.RH(path);
					if(!skip){
						cachedPaths.n(index);
						this.cachedIds.n(index);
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

		private void LookupCachedId(string path, SAS id) {
			int index;
			bool skip = !(((NUh)this).X(path) == 0);
			if(!skip){
				path = "/";
			}
			index = cachedPaths.I(path);
			skip = index <= -1;
			if(!skip){
				id.p(this.cachedIds.w(index));
			}
		}

		private void ResolveId(string path, SAS id, bool refresh) {
			SAS parentPath , fileName , childPath , query;
			bool found;
			bool hasMore;
			NxR entry;
			SAS message;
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
				parentPath = new SAS();
				fileName = new SAS();
				childPath = new SAS();
				NUe.j(path, parentPath, fileName, false);
				ResolveId(parentPath.m(), id, false);
				skip = id.d() <= 0;
				if(!skip){
					query = new SAS();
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
						hasMore = ((NUh)this).X(u()) > 0;
					}while(hasMore);
					skip = found;
					if(!skip){
						id.G();
						message = new SAS();
						message.p("File not found: ");
						message.y(path);
						throw new SZS(604, message.m());
					}
				}
			}
		}

		public void y(string path) {
			SAS id = new SAS();
			ResolveId(path, id, false);
			bool skip = id.d() <= 0;
			if(!skip){
				n(id.m());
				RemoveCachedPath(path, false);
			}
		}

		public void E(string path) {
			SAS id = new SAS();
			ResolveId(path, id, false);
			bool skip = id.d() <= 0;
			if(!skip){
				q(id.m(), "");
			}
		}

		public bool G(string path) {
			SAS id = new SAS();
			try{
				ResolveId(path, id, false);
			}catch(SZS){
			}
			bool exists = id.d() > 0;
			return exists;
		}

		public void I(string path) {
			SAS id = new SAS();
			try{
				this.v = true;
				ResolveId(path, id, false);
			}finally{
				this.v = false;
			}
			SAS query;
			bool skip = id.d() <= 0;
			if(!skip){
				query = new SAS();
				E().Clear();
				query.V('\'');
				query.y(id.m());
				query.y("' in parents");
				E("q", query.m());
				do{
					a();
					skip = ((NUh)this).X(u()) > 0;
				}while(skip);
			}
		}

		public void m(string path, string name) {
			SAS id = new SAS();
			ResolveId(path, id, false);
			string newId;
			NxR entry;
			SAS childPath;
			bool skip = id.d() <= 0;
			if(!skip){
				entry = new NxR();
				childPath = new SAS();
				newId = s(name, id.m());
				q(newId, "*", entry);
				childPath.p(path);
				childPath.V('/');
				childPath.y(entry.d());
				CachePath(childPath.m(), entry.t());
			}
		}

		public void H(string path) {
			SAS id = new SAS();
			ResolveId(path, id, false);
			bool skip = id.d() <= 0;
			if(!skip){
				n(id.m());
				RemoveCachedPath(path, true);
			}
		}

		public void I(string path, string newName) {
			SAS id = new SAS();
			ResolveId(path, id, false);
			NxR entry;
			SAS parentPath , fileName;
			bool skip = id.d() <= 0;
			if(!skip){
				entry = new NxR();
				parentPath = new SAS();
				fileName = new SAS();
				q(id.m(), "*", entry);
				entry.a(newName);
				y().Clear();
				y().Add(entry);
				V(entry.t());
				RemoveCachedPath(path, false);
				NUe.j(path, parentPath, fileName, false);
				parentPath.V('/');
				parentPath.y(entry.d());
				CachePath(parentPath.m(), entry.t());
			}
		}

		public void w(string path, string fileName) {
			SAS id = new SAS();
			X(true);
			this.Oe(5242880);
			ResolveId(path, id, false);
			string newId;
			NxR parent , created;
			SAS childPath;
			bool skip = id.d() <= 0;
			if(!skip){
				parent = new NxR();
				created = new NxR();
				childPath = new SAS();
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
			SAS sourceId = new SAS();
			SAS targetParentId = new SAS();
			ResolveId(sourcePath, sourceId, false);
			SAS targetParent , targetName;
			bool skip = sourceId.d() <= 0;
			if(!skip){
				targetParent = new SAS();
				targetName = new SAS();
				NUe.j(targetPath, targetParent, targetName, false);
				targetParent.F("/%s", new object[] { targetParent.m() });
				ResolveId(targetParent.m(), targetParentId, false);
				y(sourceId.m(), targetName.m(), targetParentId.m());
			}
		}

	}
}
