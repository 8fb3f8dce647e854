/*
 * Lists the entries under the connection's root folder and pushes one output item for each entry
 * whose S() is false. Each output item carries FileName, LastModified and CreatedAt, the two times
 * formatted through Vn.cc. X builds the FileSystemRequest from a copy of the input item, in the
 * same way as the file action operation. It also sets IncludeFiles from the mask input, with "*"
 * passed to Vn.Or. The store's cx runs in finally even when listing throws.
 */
using EvdeFen.Sql;
using MelmeTro;
using System;

namespace dwo220E
{
    class ListFilesOperation : FileOperationBase, MIRORELOperation
    {
        private FileSystemRequest source;
        public void Exec(MIRORELContext context)
        {
            a(context);
            X(context, context.GetInputItem());
            FileStore fileSystem = FileStoreFactory.o().a(source);
            try
            {
                // The listing starts at source.C() and uses source.W() in the entry, the same pair
                // FileActionOperation uses for its file entries.
                FileListing<FileEntry> files = fileSystem.qn((new FileEntry(source.W(), source.C())));
                foreach (FileEntry file in files)
                {
                    if (!file.S())
                    {
                        context.SetOutput("FileName", file.U());
                        context.SetOutput("LastModified", Vn.cc(file.m()));
                        context.SetOutput("CreatedAt", Vn.cc(file.W()));
                        context.PushItem();
                    }
                }
            }
            finally
            {
                fileSystem.cx();
            }
        }
        /// <summary>
        /// Must run before Exec asks FileStoreFactory for a store, because it assigns source.
        /// Failures are rethrown as MIRORELException with Vn.yI's text.
        /// </summary>
        public void X(MIRORELContext context, MIRORELItem input)
        {
            try
            {
                rg connection = (rg)context.GetObject("connection");
                MIRORELItem item = context.CreateItem();
                string uri = FuS.X(connection, input);
                Vn.Cn(input, item, false);
                item.SetAttr("URI", uri);
                au.F(item, connection);
                FuS.F(context, item, connection);
                source = new FileSystemRequest(context, item);
                source.J("IncludeFiles", Vn.Or(context.GetInput("mask"), "*"));
            }
            catch (Exception ex)
            {
                throw new MIRORELException("", Vn.yI(ex));
            }
        }
        public string Info()
        {
            string result = null;
            return result;
        }
    }
}
