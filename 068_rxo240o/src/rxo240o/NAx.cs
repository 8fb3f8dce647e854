/*
 * Maps slash-separated paths to item ids on top of BoxClient, keeping two parallel lists as a
 * cache so each path segment is resolved by listing its parent only once. ResolvePath looks a path
 * up in the cache and, on a miss, resolves the parent recursively, lists its children and caches
 * every child seen. Each public operation resolves its path to an id first, then calls the base
 * operation by id and adds or drops cache entries to match.
 */
using System.IO;
using System.Windows.Forms;

namespace rxo240o
{
	internal sealed class NAx : BoxClient
	{
		public NAx(object aa, object ab) : base(aa, ab)
		{
			this.eyg = false;
		}

		/// <summary>
		/// Reseeds the cache with the root path "/" mapped to "d:0", so every recursive resolution
		/// ends at a known id.
		/// </summary>
		private void ResetCache()
		{
			this.pathCache.o();
			this.idCache.o();
			this.pathCache.p("/");
			this.idCache.p("d:0");
		}

		/// <summary>
		/// Adds only unseen paths, so the two lists stay the same length and index-aligned.
		/// </summary>
		private void RememberPath(string path, string id)
		{
			bool flag = this.pathCache.I(path) >= 0;
			if (!flag)
			{
				this.pathCache.p(path);
				this.idCache.p(id);
			}
		}

		private void ForgetPath(string path, bool withChildren)
		{
			bool flag = !withChildren;
			if (!flag)
			{
				TextBuffer cachedPath = new TextBuffer();
				int i;
				// On removal i is stepped back, because the next entry shifts into slot i and
				// would otherwise be skipped.
				for (i = 0; i < this.pathCache.w(); i++)
				{
					cachedPath.p(this.pathCache.w(i));
					flag = !cachedPath.RH(path);
					if (!flag)
					{
						this.pathCache.n(i);
						this.idCache.n(i);
						i--;
					}
				}
			}
			else
			{
				int index = this.pathCache.I(path);
				flag = index <= -1;
				if (!flag)
				{
					this.pathCache.n(index);
					this.idCache.n(index);
				}
			}
		}

		private void LookupCached(string path, TextBuffer result)
		{
			// When X(path) is zero the root "/" is looked up instead.
			bool flag = ((ComponentBase)this).X(path) != 0;
			if (!flag)
			{
				path = "/";
			}
			int num = this.pathCache.I(path);
			flag = num <= -1;
			if (!flag)
			{
				result.p(this.idCache.w(num));
			}
		}

		private void ResolvePath(string path, TextBuffer result, bool reset)
		{
			// The cache is rebuilt when asked to or when it is empty, so the root entry always
			// exists before lookup.
			bool flag = !reset && this.pathCache.w() != 0;
			if (!flag)
			{
				this.ResetCache();
			}
			this.LookupCached(path, result);
			flag = result.d() != 0;
			if (!flag)
			{
				TextBuffer parent = new TextBuffer();
				TextBuffer name = new TextBuffer();
				TextBuffer childPath = new TextBuffer();
				// On a cache miss the path is split into parent and name, and the parent is
				// resolved first; recursion stops at any cached ancestor or at the root.
				NUe.j(path, parent, name, false);
				this.ResolvePath(parent.m(), result, false);
				flag = result.d() <= 0;
				if (!flag)
				{
					bool found = false;
					// Lists the parent's children page by page while X(k()) is positive, caching
					// each child path so later lookups of siblings need no listing.
					do
					{
						base.y(result.m());
						for (int i = 0; i < this.w().Count; i++)
						{
							NRl nrl = (NRl)this.w()[i];
							childPath.p(parent.m());
							childPath.V('/');
							childPath.y(nrl.H());
							this.RememberPath(childPath.m(), nrl.d());
							flag = !childPath.Rq(path);
							if (!flag)
							{
								result.p(nrl.d());
								found = true;
								break;
							}
						}
						flag = ((ComponentBase)this).X(this.k()) > 0;
					}
					while (flag);
					flag = found;
					if (!flag)
					{
						// The result is cleared before throwing so callers never see a partial id.
						result.G();
						TextBuffer message = new TextBuffer();
						message.p("File not found: ");
						message.y(path);
						throw new ComponentException(604, message.m());
					}
				}
			}
		}

		public new void y(string aa)
		{
			TextBuffer sas = new TextBuffer();
			this.ResolvePath(aa, sas, false);
			bool flag = sas.d() <= 0;
			if (!flag)
			{
				base.E(sas.m());
				this.ForgetPath(aa, false);
			}
		}

		public new void E(string aa)
		{
			TextBuffer sas = new TextBuffer();
			this.ResolvePath(aa, sas, false);
			bool flag = sas.d() <= 0;
			if (!flag)
			{
				this.u(sas.m());
			}
		}

		public new bool G(string aa)
		{
			TextBuffer sas = new TextBuffer();
			try
			{
				this.ResolvePath(aa, sas, false);
			}
			catch (ComponentException)
			{
				// A failed lookup is swallowed only when yt() holds a status that compares equal
				// to "404" or "200"; G then returns false because no id was written.
				bool flag = ((ComponentBase)this).X(this.yt()) != 0 && (((ComponentBase)this).y(((NUY)this).Jb(this.yt()), "404") == 0 || ((ComponentBase)this).y(((NUY)this).Jb(this.yt()), "200") == 0);
				if (!flag)
				{
					throw;
				}
			}
			return sas.d() > 0;
		}

		public new void I(string aa)
		{
			TextBuffer sas = new TextBuffer();
			try
			{
				// eyg is true only while the path is being resolved; the finally block resets it
				// even if resolution throws.
				this.eyg = true;
				this.ResolvePath(aa, sas, false);
			}
			finally
			{
				this.eyg = false;
			}
			bool flag = sas.d() <= 0;
			if (!flag)
			{
				do
				{
					base.y(sas.m());
					flag = ((ComponentBase)this).X(this.k()) > 0;
				}
				while (flag);
			}
		}

		public new void w(string aa, string ab)
		{
			TextBuffer sas = new TextBuffer();
			this.ResolvePath(aa, sas, false);
			bool flag = sas.d() <= 0;
			if (!flag)
			{
				// The reply text is parsed into nrl, and the new child is cached under aa using
				// the name nrl reports.
				string text = this.y(ab, sas.m());
				NRl nrl = new NRl();
				this.I(text, nrl);
				TextBuffer sas2 = new TextBuffer();
				sas2.p(aa);
				sas2.V('/');
				sas2.y(nrl.H());
				this.RememberPath(sas2.m(), nrl.d());
			}
		}

		public new void H(string aa)
		{
			TextBuffer sas = new TextBuffer();
			this.ResolvePath(aa, sas, false);
			bool flag = sas.d() <= 0;
			if (!flag)
			{
				base.E(sas.m());
				this.ForgetPath(aa, true);
			}
		}

		public new void V(string aa, string ab)
		{
			TextBuffer sas = new TextBuffer();
			this.ResolvePath(aa, sas, false);
			bool flag = sas.d() <= 0;
			if (!flag)
			{
				NRl nrl = new NRl();
				this.I(sas.m(), nrl);
				// After renaming, the old path is dropped and the new name is cached under the
				// same parent with the same id.
				nrl.I(ab);
				this.w().Clear();
				this.w().Add(nrl);
				this.X(nrl.d());
				this.ForgetPath(aa, false);
				TextBuffer sas2 = new TextBuffer();
				TextBuffer sas3 = new TextBuffer();
				NUe.j(aa, sas2, sas3, false);
				sas2.V('/');
				sas2.y(nrl.H());
				this.RememberPath(sas2.m(), nrl.d());
			}
		}

		public void b(string aa, string ab)
		{
			TextBuffer sas = new TextBuffer();
			this.ResolvePath(aa, sas, false);
			bool flag = sas.d() <= 0;
			if (!flag)
			{
				// The id returned by E is cached under aa joined with ab.
				string value = this.E(ab, sas.m());
				TextBuffer sas2 = new TextBuffer();
				sas2.p(aa);
				sas2.y("/");
				sas2.y(ab);
				this.RememberPath(sas2.m(), value);
			}
		}

		public new void F(string aa)
		{
			TextBuffer sas = new TextBuffer();
			this.ResolvePath(aa, sas, false);
			bool flag = sas.d() <= 0;
			if (!flag)
			{
				NRl nrl = new NRl();
				this.I(sas.m(), nrl);
				this.w().Clear();
				this.w().Add(nrl);
				this.X(sas.m());
			}
		}

		public void t(string aa, string ab)
		{
			TextBuffer sas = new TextBuffer();
			TextBuffer sas2 = new TextBuffer();
			this.ResolvePath(aa, sas, false);
			bool flag = sas.d() <= 0;
			if (!flag)
			{
				TextBuffer sas3 = new TextBuffer();
				TextBuffer sas4 = new TextBuffer();
				// The destination is split into parent folder and name; the parent is resolved to
				// an id and passed to F with the source id and the name.
				NUe.j(ab, sas3, sas4, false);
				sas3.F("/%s", new object[]
				{
					sas3.m()
				});
				this.ResolvePath(sas3.m(), sas2, false);
				this.F(sas.m(), sas2.m(), sas4.m());
			}
		}

		/// <summary>
		/// Set false by the constructor and true only during I's path resolution.
		/// </summary>
		public bool eyg;

		/// <summary>
		/// Parallel to pathCache: the id at index i belongs to the path at index i.
		/// </summary>
		private TextList idCache = new TextList();

		private TextList pathCache = new TextList();
	}
}
