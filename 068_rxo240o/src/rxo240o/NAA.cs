using System;

namespace rxo240o
{
	internal sealed class NAA : B2StorageClient
	{
		public bool d;
		private TextBuffer trimBuffer = new TextBuffer();
		private hBU dateValue = new hBU();
		private TextBuffer dateText = new TextBuffer();
		private TextList cachedKeys = new TextList();
		private TextList cachedPaths = new TextList();

		public NAA(Object first, Object second) : base(first, second) { d = false; }

		//favxfer data format GetObjectAttributes time is in GMT
		public String F(long time)
		{
			dateText.G();
			if (time != 0)
			{
				try
				{
					dateValue.w(time);
					dateValue.F(dateText, "yyyy-MM-ddTHH:mm:ss.xxx'Z'");
				}
				catch (System.Exception)
				{
					dateText.k(time);
				}
			}
			return dateText.m();
		}

		// trim off the leading or trailing delimiter
		private String L(String path)
		{
            trimBuffer.p(path);
            if (trimBuffer.RH("/"))
            {
                trimBuffer.Ry(1);
            }
            if (trimBuffer.Rd("/"))
            {
                trimBuffer.a(0, trimBuffer.d() - 1);
            }
            return trimBuffer.m();
		}

		// add this to the cache
		// path is the remote full path-name of a file
		// key is the relative Amazon key for this file
		private void y(String path, String key) 
		{
			// Only bucket-level paths with no "/" are cached; an empty path or one containing "/"
			// is ignored.
			if (((ComponentBase)this).X(path) == 0 || ((ComponentBase)this).y("/", path) == 0)
			{
				return;
			}
			path = L(path);
			// The first key stored for a path wins; the two lists stay index-aligned.
			if (cachedPaths.I(path) < 0)
			{
				cachedPaths.p(path);
				cachedKeys.p(key);
			}
		}

		// remove this from the cache
		private void a(String key)
		{
			int index = cachedKeys.I(key);
			if (index > -1)
			{
				cachedPaths.n(index);
				cachedKeys.n(index);
			}
		}
		// returns true if the file was found in the cache & key = Amazon key
		// path the remote full path-name
		private bool E(String path, TextBuffer key)
		{
			if (((ComponentBase)this).X(path) == 0 || ((ComponentBase)this).y("/", path) == 0)
			{
				return false;
			}
			path = L(path);
			int index = cachedPaths.I(path);
			if (index > -1)
			{
				key.p(cachedKeys.w(index));
				return true;
			}
			return false;
		}

		// returns Amazon key in key if the path is found in the path cache
		/* path is remote path-name */
		private void G(String path, TextBuffer key) 
		{
			TextBuffer trimmed = new TextBuffer();
			trimmed.p(L(path));
			// if the file is in the cache
			if (E(trimmed.m(), key) == false)
			{

				TextBuffer bucket = new TextBuffer();
				TextBuffer rest = new TextBuffer();
				NUe.j(trimmed.m(), bucket, rest, true);

				// get all folders
				u();

				// get all folder keys and set them to cache where present
				bool found = false;
				for (int i = 0; i < X().Count; i++)
				{
					NRi item = (NRi)X()[i];
					y(item.w(), item.L());
					if (bucket.Rq(item.w()))
					{
						key.p(item.L());
						found = true;
						break;
					}
				}
				if (found == false)
				{
					// bad keys
					key.G();
					TextBuffer message = new TextBuffer();
					message.p("Bucket not found: ");
					message.y(bucket.m());
					throw new ComponentException(604, message.m());
				}
			}
		}

		public void w(String path)
		{
			TextBuffer bucket = new TextBuffer();
			TextBuffer name = new TextBuffer();
			path = L(path);
			NUe.j(path, bucket, name, true);
			G(bucket.m(), bucket);
			o(bucket.m(), name.m());
		}

		public void V(String path)
		{
			TextBuffer bucket = new TextBuffer();
			TextBuffer name = new TextBuffer();
			path = L(path);
			NUe.j(path, bucket, name, true);
			p(bucket.m(), name.m());
		}
		// find first matching file
		public void I(String path, bool recursive)
		{
			TextBuffer bucket = new TextBuffer();
			TextBuffer prefix = new TextBuffer();
			path = L(path);
			NUe.j(path, bucket, prefix, true);
			if (bucket.d() == 0)
			{
				u();
			}
			else
			{
				try
				{
					// d stays true only during the key lookup, so bucket entries seen then are not
					// reported as listing results.
					d = true;
					G(bucket.m(), bucket);
				}
				finally
				{
					d = false;
				}
				if (!recursive)
				{
					Og("/");
				}
				if (prefix.d() > 0)
				{
					if (!prefix.Rd("/"))
					{
						prefix.y("/");
					}
					OO(prefix.m());
				}
				try
				{
					do
					{
						Ti(bucket.m());
					} while (((ComponentBase)this).X(a()) > 0);
				}
				finally
				{
					Og("");
					OO("");
					// reset search mask
					OU("");
				}
			}
		}

		public void b(String path)
		{
			TextBuffer bucket = new TextBuffer();
			TextBuffer name = new TextBuffer();
			path = L(path);
			NUe.j(path, bucket, name, true);
			if (name.d() == 0)
			{

				String key = w(bucket.m(), "");
				// add it to the cache
				y(bucket.m(), key);
			}
			else
			{
				// folder
				if (!name.Rd("/"))
				{
					name.y("/");
				}
				G(bucket.m(), bucket);
				H(bucket.m(), name.m());
			}
		}

		// delete entire folder
		public void t(String path)
		{
			TextBuffer bucket = new TextBuffer();
			TextBuffer name = new TextBuffer();
			path = L(path);
			NUe.j(path, bucket, name, true);

			G(bucket.m(), bucket);
			if (name.d() == 0)
			{
				// delete the entire directory
				do
				{
					TN(bucket.m());
				} while (((ComponentBase)this).X(n()) > 0);
				// Deletes in reverse order; entries whose b() equals "start" are removed with OZ,
				// the rest with TJ, and then the bucket goes and its cache entry is dropped.
				for (int i = k().Count - 1; i >= 0; i--)
				{
					NRN entry = (NRN)k()[i];
					if (((ComponentBase)this).y("start", entry.b()) == 0)
					{
						OZ(entry.V());
					}
					else
					{
						TJ(entry.V());
					}
				}
				TM(bucket.m());
				a(bucket.m());
			}
			else
			{
				if (!name.Rd("/"))
				{
					name.y("/");
				}
				o(bucket.m(), name.m());
			}
		}

		// upload file
		public void H(String  path, bool overwrite)
		{
			TextBuffer bucket = new TextBuffer();
			TextBuffer name = new TextBuffer();
			path = L(path);
			NUe.j(path, bucket, name, true);
			if (overwrite == false)
			{
				if (E(bucket.m(), name.m()))
				{
					throw new ComponentException(608, "Item with the same name already exists.");
				}
			}
			G(bucket.m(), bucket);
			H(bucket.m(), name.m());
		}

		//rename 
		public void F(String  sourcePath, String  targetPath)
		{
			TextBuffer sourceBucket	= new TextBuffer();
			TextBuffer sourceName	= new TextBuffer();
			TextBuffer targetBucket	= new TextBuffer();
			TextBuffer targetName	= new TextBuffer();
			sourcePath = L(sourcePath);
			NUe.j(sourcePath, sourceBucket, sourceName, true);
			// The target path is split without trimming, unlike the source.
			NUe.j(targetPath, targetBucket, targetName, true);
			G(targetBucket.m(), targetBucket);
			G(sourceBucket.m(), sourceBucket);

			do
			{
				Ti(sourceBucket.m());
			} while (((ComponentBase)this).X(n()) > 0);

			// Picks the last listed entry whose s() matches the source name and uses its V() as
			// the name to rename.
			for (int i = k().Count-1; i >= 0; i--)
			{
				NRN entry = (NRN)k()[i];
				if (((ComponentBase)this).y(sourceName.m(), entry.s()) == 0)
				{
					sourceName.p(entry.V());
					break;
				}
			}
			G(sourceName.m(), targetBucket.m(), targetName.m());
		}
	}
}
