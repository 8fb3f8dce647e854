/*
 * Implements a file store over one shared yFz client built from the connection settings. It covers
 * download, folder listing, delete, same-bucket copy and upload. Options set on the client through
 * jW persist between calls, so each method that changes them resets them in a finally block.
 * Listing fetches pages until SF returns an empty value, filters entries by storage class, and
 * adds folder entries from collected prefixes unless the connection is flat. Client errors of type
 * Lny are handed to TextUtil.rt instead of propagating directly. ro and IK notify the listener
 * before acting on the client.
 */
using System;
using System.IO;

namespace djo250e
{
    internal class yny : IFileStore, ry
    {
		private readonly yFz client;
		private readonly ynO connection;
		private readonly ResponseHandler listener;

	    public yny(ynO connectionInfo, ResponseHandler transferListener) : this(connectionInfo, transferListener, false) { }

	    public yny(ynO connectionInfo, ResponseHandler transferListener, bool option)
	    {
		    connection = connectionInfo;
		    listener = transferListener;
		    // One client instance serves every operation except chunkless uploads, so its option
		    // state is shared across calls.
		    client = new yFz(connectionInfo, option);
	    }

        public void VW(StorageEntry item)
        {
	        try
	        {
		        // This throws inside the try, so the finally below still resets
		        // AllowTransferEventOnly.
		        if (TextUtil.i()) {
			        throw StorageErrors.F("The download operation is not supported for the GAE platform.");
		        }

		        // Range is forwarded only when the connection holds a non-empty value.
		        if (!TextUtil.jY(connection.H("Range")))
		        {
					client.st(connection.H("Range"));
		        }

		        client.jW("TransferredDataLimit=10000000");
				client.jW("AllowTransferEventOnly=true");
				client.t(listener);

		        string path = item.N();
		        // A null path skips the download without any error.
		        if (path != null) {
					client.bN(path);
		        }
	        }
	        finally
	        {
				client.jW("AllowTransferEventOnly=false");
	        }
        }

        public yFF VV(StorageEntry item)
        {
	        string prefix = item.N();
	        // Turns "docs" into "docs/" so only keys under that folder match; an empty prefix
	        // stays empty and lists from the root.
	        if (prefix.Length > 0 && !prefix.EndsWith("/"))
	        {
		        prefix += "/";
	        }

	        client.PX(prefix);

			client.jW("AccumulatePages=false");

	        bool isFlat = yMI.d(connection);
	        // With "/" as delimiter, only direct children come back as objects, and deeper keys
	        // are grouped into the prefix list read by AddPrefixes.
	        if (!isFlat)
	        {
	            client.Pb("/");
	            client.jW("StorePrefixList=true");
	        }

	        yFF objectInfos = ynF.i(connection);

	        try
	        {
	            string excludedClasses = connection.c("ExcludeStorageClasses");
	            bool hasExclusions = !TextUtil.jY(excludedClasses);

	            // Each Pr call fetches one page, and the loop repeats until SF gives an empty
	            // value.
	            do
	            {
		            client.Pr();
		            for (int i = 0; i < client.So(); i++)
		            {
			            bool excluded = false;
			            if (hasExclusions)
			            {
				            // The exclusion list is split again for each entry, and the first
				            // case-matched class marks the entry as excluded.
				            string[] classes = TextUtil.O(excludedClasses, true, ",", true);
				            string storageClass = client.PH(i);
				            foreach (string excludedClass in classes)
				            {
					            if (TextUtil.au(storageClass, excludedClass))
					            {
						            excluded = true;
						            break;
					            }
				            }
			            }

			            if (!excluded)
			            {
				            string fileName = client.Pe(i);
				            bool isFolder = fileName.EndsWith("/");
				            // A key ending in "/" is a folder; the slash is dropped before the
				            // text after the last remaining slash becomes the name.
				            string name = isFolder ? QzS.v(fileName, 0, fileName.Length - 1) : fileName;
				            int slashIndex = name.LastIndexOf('/');
				            if (slashIndex != -1)
				            {
					            name = QzS.i(name, slashIndex + 1);
				            }

				            // Objects without a reported size get length -1.
				            long length = (!TextUtil.jY(client.Pw(i))) ? Ln.R(client.Pw(i)).jU() : -1L;
				            objectInfos.Add(new StorageEntry(connection.O(), fileName, name, !isFolder, length));
			            }
		            }

		            if (!isFlat)
		            {
			            AddPrefixes(objectInfos);
		            }
	            }
	            while (!TextUtil.jY(client.SF()));
	        }
	        catch (Lny ex)
	        {
	            TextUtil.rt(ex);
	        }
	        finally
	        {
	            // Clears the delimiter and prefix collection so later calls on the shared client
	            // are not left in folder mode.
	            client.Pb(null);
	            client.jW("StorePrefixList=false");
	        }

	        return objectInfos;
        }

        private void AddPrefixes(yFF items)
        {
	        // The count falls back to 0 when PrefixCount cannot be read as a number.
	        int count = TextUtil.aS(client.jW("PrefixCount"), 0);
	        for (int i = 0; i < count; i++)
	        {
		        string prefix = client.jW("Prefix[" + i + "]");
		        string name = prefix.EndsWith("/") ? QzS.v(prefix, 0, prefix.Length - 1) : prefix;
		        int slashIndex = name.LastIndexOf('/');
		        if (slashIndex != -1)
		        {
			        name = QzS.i(name, slashIndex + 1);
		        }

		        // Prefixes whose cut-down name is empty are not added.
		        if (!TextUtil.jY(name))
		        {
			        items.Add(new StorageEntry(connection.O(), prefix, name, false));
		        }
	        }
        }

        public void ro()
        {
	        if (listener != null)
	        {
				listener.B();
	        }

	        try
	        {
				client.PD();
	        }
	        catch (Lny ex)
	        {
		        TextUtil.rt(ex);
	        }
        }

        /// <summary>
        /// Returns true only for a non-null path whose bd call does not throw; any exception is
        /// reported through ynF.M and yields false.
        /// </summary>
        public bool Vj(StorageEntry item)
        {
	        bool result;
	        try
	        {
				string path = item.N();
		        if (path != null)
		        {
					client.bd(path);
			        result = true;
			        return result;
		        }
	        }
	        catch (Exception ex)
	        {
				TextUtil.rp(ex);
				ynF.M(connection.vp(), ex);
	        }

            result = false;
	        return result;
        }

        public void oT(StorageEntry source, StorageEntry target)
        {
	        try
	        {
		        // Source and target both use the connection's Bucket, so copies stay within one
		        // bucket.
		        client.e(source.N(), connection.H("Bucket"), target.N());
	        }
	        catch (Lny ex)
	        {
		        TextUtil.rt(ex);
	        }
        }

        public void oY(StorageEntry source, StorageEntry target)
        {
	        // Moving is not supported; every call throws.
	        throw StorageErrors.a();
        }

        public void on(StorageEntry item, QVS input)
        {
	        // ChunkSize is read from H first, then from c, and defaults to 5.
	        int chunkSize = TextUtil.aS(connection.H("ChunkSize"), TextUtil.aS(connection.c("ChunkSize"), 5));
	        string path = item.N();
	        // A value of -1 sends the whole stream through a new yFz, which is disposed in the
	        // finally; any other value hands the stream to ynA.
	        if (chunkSize == -1)
	        {
				yFz uploader = new yFz(connection, true);
				uploader.bz(new BufferedStream(input));
				uploader.H(yPP.q(path, connection.H("ExtensionMap")));
		        try
		        {
					uploader.bH(path);
		        }
		        catch (Lny ex)
		        {
			        TextUtil.rt(ex);
		        }
		        finally
		        {
			        try
			        {
						uploader.Dispose();
			        }
			        catch (Lny ex)
			        {
				        TextUtil.rt(ex);
			        }
		        }
		        return;
	        }

			new ynA(connection).t(path, input);
       }

        /// <summary>
        /// Disposes the shared client, so no other method should be called afterwards.
        /// </summary>
        public void IK()
        {
	        if (listener != null)
	        {
				listener.P();
	        }

	        try
	        {
				client.Dispose();
	        }
	        catch (Lny ex)
	        {
		        TextUtil.rt(ex);
	        }
        }
    }
}
