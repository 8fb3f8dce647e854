/*
 * Implements two file operations, copy and create, on top of a file service fetched from the
 * command context under "file.service", plus a static helper class for error wrapping, timestamps
 * and encoding round trips. CopyFileOp.hV reads the inputs into fields, picks a single-file or
 * directory path, and hands off to CopyFile or CopyDirectory, which read those fields, so hV must
 * set them first. CreateFileOp.hV builds a write-mode string from the mode and force inputs and
 * writes the encoded data in one stream call. Both report results through TI and TU on the context
 * and report failures by throwing ENT via FileOpUtils.
 */
using System;
using ft220W;
using ft220W.PD;

namespace ft220W
{
    /// <summary>
    /// Copies a file or directory to the path specified.
    /// </summary>
    internal class CopyFileOp : ENJ
    {
        /// <summary>
        /// Source base path: the source itself, or, when the source holds a wildcard, the part
        /// before its last dQE.k() separator.
        /// </summary>
        internal string G;

        /// <summary>
        /// Mask applied to file names in CopyDirectory; taken from the mask input or, for a
        /// wildcard source, from hN on that source.
        /// </summary>
        internal string j;

        /// <summary>
        /// True only when a source without wildcards is reported as "file" by XV; selects the
        /// single-file branch of hV.
        /// </summary>
        internal bool k;

        /// <summary>
        /// Force input; it allows creating missing destination folders and also allows CopyFile to
        /// overwrite an existing destination file.
        /// </summary>
        internal bool i;

        /// <summary>
        /// Recurse input; when false, CopyDirectory still creates missing subdirectories at the
        /// first level but does not descend into them.
        /// </summary>
        internal bool y;

        /// <summary>
        /// Context stored for CopyFile and CopyDirectory, which report through its TI and TU.
        /// </summary>
        internal ENQ d;

        /// <summary>
        /// File service kept for the helper methods; hV assigns it before any copy.
        /// </summary>
        internal TNk Y;

        /// <summary>
        /// Returns the TDSL file as a string.
        /// </summary>
        public string Mg()
        {
            // Descriptor listing the inputs that hV reads through aq and the outputs it sets
            // through TI.
            return "<mirorel:info desc='Copies a file or directory to the path specified.'><ns prefix='file' name='http://www.melmetro.com/ns?FileOps/2.0'/><input name=force desc='If force is set to true, the operation will create missing directories.' values='true,false' def='true'/><input name=source desc='The name of the file to be copied.' required=true/><input name=destination desc='The name of the file after copying.' required=true/><input name=mask desc='The pattern that will be used to select the entries to be copied.' default='*'/><input name=recurse desc='Recursively copy files and directories. In this case the destination is assumed to be a directory.' values='false,true' defaul='false'/><output name=source desc='The full path of the source file.'/><output name=destination desc='The full path of the destination file.'/></mirorel:info>";
        }

        /// <summary>
        /// Executes the specified file copy.
        /// </summary>
        /// <param name="route">The command context.</param>
        public void hV(ENQ route)
        {
            // Fields are reset on every call because the helpers depend on them and an instance
            // may run again.
            d = route;
            k = false;
            i = ENk.Q(route.aq("force"));
            y = ENk.Q(route.aq("recurse"));
            string source, destination;
            TNk aRA;
            try
            {
                // Both paths go through a UTF-8 round trip; any failure there, including an
                // unknown encoding, is rethrown as ENT tagged "file:copy".
                source = FileOpUtils.x(route.ao(route.aq("source")), "utf-8");
                destination = FileOpUtils.x(route.ao(route.aq("destination")), "utf-8");
            }
            catch (System.Exception exception)
            {
                throw new ENT("file:copy", FileOpUtils.R(exception));
            }
            j = route.aq("mask");
            aRA = (TYT)route.aV("file.service");
            Y = aRA;
            // The equality check is exact and case-sensitive, so two spellings of the same path
            // pass it.
            if (source.Equals(destination))
            {
                FileOpUtils.v("The source path must be different from the destination.");
            }
            // A '*' or '?' in the source means wildcard mode: the folder part becomes G and the
            // pattern becomes the mask, so a mask input other than null or "*" is rejected.
            if (source.IndexOf('*') != -1 || source.IndexOf('?') != -1)
            {
                if (j == null || j.Equals("*"))
                {
                    G = source;
                    int GG = G.LastIndexOf(dQE.k());
                    if (GG != -1)
                    {
                        G = dEU.L(G, 0, GG);
                    }
                    try
                    {
                        j = aRA.hN(source);
                    }
                    catch (System.IO.IOException)
                    {
                        throw new ENT("file:copy", "Could not get source mask");
                    }
                }
                else
                {
                    FileOpUtils.v("Mask cannot be repeated both as part of the source path and as an input attribute.");
                }
            }
            else
            {
                G = source;
                try
                {
                    // An Xe result of false is turned into an IOException so that the catch below
                    // reports the missing source.
                    if (!aRA.Xe(G, ""))
                    {
                        throw new System.IO.IOException();
                    }
                    else
                    {
                        if (aRA.XV(G, "").Equals("file"))
                        {
                            k = true;
                        }
                    }
                }
                catch (System.IO.IOException)
                {
                    FileOpUtils.v("The source \"" + G + "\" specified in file copy does not exist.");
                }
            }
            // Single-file copy: only the parent of the destination must exist, and it is created
            // with "f" when force is set.
            if (k)
            {
                string destinationParentFolder = destination;
                int GG = destinationParentFolder.LastIndexOf(dQE.k());
                if (GG != -1)
                {
                    destinationParentFolder = dEU.L(destinationParentFolder, 0, GG);
                }
                try
                {
                    if (!aRA.Xe(destinationParentFolder, ""))
                    {
                        if (i)
                        {
                            aRA.Xl(destinationParentFolder, "f");
                        }
                        else
                        {
                            FileOpUtils.v("The destination directory \"" + destinationParentFolder + "\" does not exist.");
                        }
                    }
                    // Returns right after the copy so that the directory branch below never runs
                    // for a single file.
                    CopyFile(G, destination);
                    return;
                }
                catch (System.IO.IOException exx)
                {
                    FileOpUtils.E(exx, "Unable to copy file \"" + G + "\" to \"" + destination
                    + "\". Error: " + FileOpUtils.R(exx) + ".");
                    return;
                }
            }
            try
            {
                // A destination reported as an existing "file" cannot receive a directory or
                // wildcard copy, so that case throws before anything is created.
                if (aRA.XV(destination, "").Equals("file") && aRA.Xe(destination, ""))
                {
                    FileOpUtils.v("The source specfied can be one or more files which cannot be copied to a single file.");
                }
                // When the destination is missing, force creates it; without force the copy stops
                // with ENT.
                if (!aRA.Xe(destination, ""))
                {
                    if (i)
                    {
                        aRA.Xl(destination, "f");
                    }
                    else
                    {
                        FileOpUtils.v("The destination directory \"" + destination + "\" does not exist.");
                    }
                }
                CopyDirectory(G, destination);
            }
            catch (System.IO.IOException exx)
            {
                FileOpUtils.E(exx, "Unable to copy directory \"" + G + "\" to \"" + destination
                + "\". Error: " + FileOpUtils.R(exx) + ".");
                return;
            }
        }

        /// <summary>
        /// Refuses to replace a destination that XV reports as "file" unless force is set, then
        /// copies with "f" and records both paths on the context.
        /// </summary>
        private void CopyFile(string sourceFile, string destinationFile)
        {
            if (Y.Xe(destinationFile, "") && Y.XV(destinationFile, "").Equals("file") && !i)
            {
                throw new System.IO.IOException("Cannot overwrite existing file " + destinationFile);
            }
            Y.cK(sourceFile, destinationFile, "f");
            this.d.TI("source", sourceFile);
            this.d.TI("destination", destinationFile);
            this.d.TU(sourceFile, "File \"" + sourceFile + "\" was copied to \"" + destinationFile + "\" on " + FileOpUtils.O() + ".");
        }

        /// <summary>
        /// Walks the entries that cZ returns for the source with "*" and "all"; folders are created
        /// when missing and are only recursed into when recurse is set, while files are copied only
        /// if the mask is null or lI accepts the entry name.
        /// </summary>
        private void CopyDirectory(string sourcePath, string destinationPath)
        {
            Tla[] m = Y.cZ(sourcePath, "*", "all");
            foreach (Tla f in m)
            {
                string newDestinationPath = Tls.ln(destinationPath, f.P);
                // Creating a folder is reported through TI and TU only when it did not exist yet;
                // existing folders are merged into silently.
                if (f.A.Equals("dir"))
                {
                    if (!Y.Xe(newDestinationPath, ""))
                    {
                        Y.Xl(newDestinationPath, "f");
                        this.d.TI("source", f.f);
                        this.d.TI("destination", newDestinationPath);
                        this.d.TU(f.f, "Directory \"" + f.f + "\" was copied to \"" + newDestinationPath + "\" on " + FileOpUtils.O() + ".");
                    }
                    if (y)
                    {
                        CopyDirectory(f.f, newDestinationPath);
                    }
                }
                else if (f.A.Equals("file") && (j == null || Tls.lI(f.P, j)))
                {
                    CopyFile(f.f, newDestinationPath);
                }
            }
        }
    }

    /// <summary>
    /// Utility class with common file and util reused methods.
    /// </summary>
    internal sealed class FileOpUtils
    {
        /// <summary>
        /// Returns the string message of the exception passed.
        /// </summary>
        public static string R(System.Exception exception)
        {
            // Gives only the top-level message; inner exceptions are dropped from error texts.
            return exception.Message;
        }

        /// <summary>
        /// Returns a string with the system's current date and time using the sortable format.
        /// </summary>
        public static string O()
        {
            // Timestamp used in the copy and create log messages and in the cdate output.
            return oCo.E().MM("s");
        }

        /// <summary>
        /// Throws a new ENT exception with the specified message.
        /// </summary>
        /// <param name="message">To set as the new exception's text message.</param>
        public static void v(string message)
        {
            // Always throws; callers use it as a statement that ends the current path, so no code
            // after a call runs.
            throw new ENT(null, message);
        }

        /// <summary>
        /// Throws a new ENT exception with the specified message.
        /// </summary>
        /// <param name="e">The original exception to be thrown as ENT if is not an ENT.</param>
        /// <param name="detailMessage">To be used as the detail message of the ENT exception.</param>
        public static void E(System.Exception e, string detailMessage)
        {
            // An ENT passes through unchanged so that its message is kept; any other exception is
            // replaced by one carrying detailMessage.
            if (e is ENT)
            {
                throw (ENT)e;
            }
            throw new ENT(null, detailMessage);
        }

        /// <summary>
        /// Encodes a given string with the specified encoding and decodes it back.
        /// </summary>
        /// <param name="valueToConvert">The string to be converted.</param>
        /// <param name="encoding">The encoding to use.</param>
        /// <returns>The string after the round trip through the specified encoding.</returns>
        public static string x(string valueToConvert, string encoding)
        {
            // Encodes and then decodes with the same encoding; for UTF-8, an unpaired surrogate
            // comes back as U+FFFD under the default replacement fallback.
            return i(System.Text.Encoding.GetEncoding(encoding).GetBytes(valueToConvert), encoding);
        }

        /// <summary>
        /// Converts a given byte array to a string using the specified encoding.
        /// </summary>
        /// <param name="valueToConvert">The byte array to be converted.</param>
        /// <param name="encoding">The encoding to use.</param>
        /// <returns>String that contains the result of decoding the specified sequence of bytes.</returns>
        public static string i(byte[] valueToConvert, string encoding)
        {
            // Encoding.GetEncoding throws ArgumentException for an unknown encoding name.
            return System.Text.Encoding.GetEncoding(encoding).GetString(valueToConvert);
        }
    }

    /// <summary>
    /// Creates a text file, and optionally writes to it.
    /// </summary>
    internal class CreateFileOp : ENJ
    {
        /// <summary>
        /// Set from the force input on each hV call before the write mode is built.
        /// </summary>
        private bool force;

        /// <summary>
        /// Returns the TDSL file as a string.
        /// </summary>
        public string Mg()
        {
            return "<mirorel:info desc='Creates a text file, and optionally writes to it.'><ns prefix='file' name='http://www.melmetro.com/ns?FileOps/2.0'/><input name=force desc='If force is set to true, the operation will create missing directories.' values='true,false' def='true'/><input name=file desc='The name of the file to be created.' required=true/><input name=data desc='The data to be written in the file.' default=''/><input name=mode desc='The mode of writing.' values='truncate,append' default='truncate'/><input name=encoding desc='The encoding of the file.' default='UTF-8' /><output name=file desc='The full path of the file created.'/><output name=cdate desc='The creation date of the file.'/></mirorel:info>";
        }

        /// <summary>
        /// Executes the specified file create.
        /// </summary>
        /// <param name="route">The command context.</param>
        public void hV(ENQ route)
        {
            string filename;
            ENR file;
            try
            {
                filename = FileOpUtils.x(route.ao(route.aq("file")), "utf-8");
            }
            catch (System.Exception exception)
            {
                throw new ENT("file:create", FileOpUtils.R(exception));
            }
            file = (TYT)route.aV("file.service");
            string fileName;
            try
            {
                // The result of hN is used only for validation; the write below still uses the
                // full filename.
                fileName = file.hN(filename);
            }
            catch (System.IO.IOException exx)
            {
                throw new ENT("file:create", FileOpUtils.R(exx));
            }
            force = ENk.Q(route.aq("force"));
            // A null, empty or "." name from hN is rejected before anything is written.
            if (fileName == null || fileName.Equals("") || fileName.Equals("."))
            {
                FileOpUtils.v("The file name specified \"" + fileName + "\" is not a valid file name.");
            }
            string data = route.aq("data");
            string mode = route.aq("mode");
            // Upper-cased before the GetEncoding lookup; a name that is not known makes
            // GetEncoding throw ArgumentException, which the IOException catch below does not
            // handle.
            string encoding = route.aq("encoding").ToUpper();
            if (mode == null)
            {
                mode = "";
            }
            bool flag = false;
            // Example: mode "append" with force gives mode2 "w+f" and flag false; mode "truncate"
            // without force gives "w" and flag true; any other mode gives "w" with flag false.
            if (mode.Equals("truncate"))
            {
                flag = true;
            }
            bool flag2 = mode.Equals("append");
            string mode2 = "w";
            if (flag2)
            {
                mode2 += "+";
            }
            if (force)
            {
                mode2 += "f";
            }
            try
            {
                // The data is encoded before the stream is opened, so an encoding failure occurs
                // before bl is called.
                byte[] extBytes = System.Text.Encoding.GetEncoding(encoding).GetBytes(data);
                IProviderStream fileOutputStream = (IProviderStream)file.bl(filename, mode2, flag);
                fileOutputStream.oa(extBytes);
                fileOutputStream.eJ();
            }
            catch (System.IO.IOException exx)
            {
                string message = FileOpUtils.R(exx);
                FileOpUtils.v("Unable to write data to \"" + filename + "\". Error: " + message + ".");
            }
            route.TI("file", filename);
            // cdate comes from a separate call to O than the one in the message, so the two times
            // can differ.
            route.TI("cdate", FileOpUtils.O());
            route.TU("File creation.", "File \"" + filename + "\" was created on " + FileOpUtils.O() + ".");
        }
    }
}
