/*
 * Lets callers pass one path string to a FileShareRestClient. NUe.j fills a folder buffer and an
 * item-name buffer from that path, E checks the folder and passes it to base.G, and the item name
 * then goes to the matching base call. The public field x is true only while the existence probe H
 * runs, and NRT forwards no listing events to its listener while it is set.
 */
using System;
using System.Security.Cryptography;

namespace rxo240o
{
	internal sealed class NAR : FileShareRestClient
	{
		public bool x;

		public NAR(Object first, Object second) : base(first, second) { x = false; }

		/// <summary>
		/// Returns true when the base E(name) call completes and false when it throws
		/// ComponentException; x is set only for the length of that call.
		/// </summary>
		private bool H(String name)
		{
			bool retval = false;
            x = true;
            try {
                E(name);
                retval = true;
            }
            catch (ComponentException) {
            }
            x = false;
            return retval;
		}

		private void E(TextBuffer folderPath)
		{
			// An empty folder fails with 604 before any base call, so the callers never reach
			// their item-name checks for such a path.
			if (folderPath.d() == 0)
			{
				throw new ComponentException(604, "RemotePath must be specified.");
			}

			base.G(folderPath.m());
		}


		public void s(String path)
		{
			TextBuffer folderPath = new TextBuffer();
			TextBuffer itemName = new TextBuffer();
			NUe.j(path, folderPath, itemName, true);
			E(folderPath);
			if (itemName.d() == 0)
			{
				throw new ComponentException(604, "Invalid file name.");
			}
			d(itemName.m());
		}

		public void V(String path)
		{
			TextBuffer folderPath = new TextBuffer();
			TextBuffer itemName = new TextBuffer();
			NUe.j(path, folderPath, itemName, true);
			E(folderPath);
			if (itemName.d() == 0)
			{
				throw new ComponentException(604, "Invalid file name.");
			}
			base.H(itemName.m());
		}
		// find first matching file
		public void r(String path)
		{
			TextBuffer folderPath = new TextBuffer();
			TextBuffer itemName = new TextBuffer();
			NUe.j(path, folderPath, itemName, true);
			// With no folder part, X() is repeated while ((ComponentBase)this).X(E()) returns more
			// than zero. Otherwise the folder is known to be non-empty, so it goes straight to
			// base.G without E, and j(itemName) repeats under the same test on d().
			if (folderPath.d() == 0)
			{
				do
				{
					X();
				} while (((ComponentBase)this).X(E()) > 0);
			}
			else 
			{
				base.G(folderPath.m());
				do
				{
					j(itemName.m());
				} while (((ComponentBase)this).X(d()) > 0);
			}
		}

		public void L(String path)
		{
			TextBuffer folderPath = new TextBuffer();
			TextBuffer itemName = new TextBuffer();
			NUe.j(path, folderPath, itemName, true);
			E(folderPath);
			// An empty item name is not an error here: u() is called instead, just as G below
			// calls y() in that case.
			if (itemName.d() == 0)
			{
				u();
			}
			else
			{
				X(itemName.m());
			}
		}

		public void G(String path)
		{
			TextBuffer folderPath = new TextBuffer();
			TextBuffer itemName = new TextBuffer();
			NUe.j(path, folderPath, itemName, true);
			E(folderPath);
			if (itemName.d() == 0)
			{
				y();
			}
			else
			{
				I(itemName.m());
			}
		}

		// upload new file
		public void q(String path)
		{
			TextBuffer folderPath = new TextBuffer();
			TextBuffer itemName = new TextBuffer();
			NUe.j(path, folderPath, itemName, true);
			E(folderPath);
			if (itemName.d() == 0)
			{
				throw new ComponentException(604, "Cannot upload files to the root of an AzureFile account.");
			}

			// If the probe finds the item, C decides what happens: true calls d on it before k,
			// and false stops with 608. A missing item goes straight to k.
			if (H(itemName.m()))
			{
				if (C)
				{
					d(itemName.m());
				}
				else
				{
					throw new ComponentException(608, "Item with the same name already exists.");
				}
			}
			
			k(itemName.m());
		}

		//rename 
		public void H(String sourcePath, String targetPath)
		{
			TextBuffer sourceFolder = new TextBuffer();
			TextBuffer sourceName = new TextBuffer();
			TextBuffer targetFolder = new TextBuffer();
			TextBuffer targetName = new TextBuffer();
			NUe.j(sourcePath, sourceFolder, sourceName, true);
			NUe.j(targetPath, targetFolder, targetName, true);
			// The target folder is checked before the source, so an empty target is reported
			// first, and the source folder is the last one given to base.G before a(...) runs.
			E(targetFolder);
			E(sourceFolder);
			if (sourceName.d() == 0)
			{
				throw new ComponentException(604, "Invalid file name.");
			}

			if (targetName.d() == 0)
			{
				throw new ComponentException(604, "Invalid file name.");
			}
			a(sourceName.m(), targetName.m(), targetFolder.m());
		}
	}
}
