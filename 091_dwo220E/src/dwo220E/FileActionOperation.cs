/*
 * Runs one file action (DeleteFile, CopyFile or MoveFile, chosen by the operation input) against a
 * file store built from the connection. InitializeSource turns a copy of the input item into a
 * FileSystemRequest, FileStoreFactory turns that into a FileStore, and ResolvePath maps each path
 * input against the request's prefix and root. An exception during the action is turned into
 * Success=false. Once the store exists, the finally block sets the Success output, pushes one item
 * and calls the store's cx.
 */
using EvdeFen.Sql;
using MelmeTro;
using System;

namespace dwo220E
{
    class FileActionOperation : FileOperationBase, MIRORELOperation
    {
        /// <summary>
        /// Set by InitializeSource and read by Exec and ResolvePath, so InitializeSource must run
        /// before either of them uses it.
        /// </summary>
        private FileSystemRequest source;
        public void Exec(MIRORELContext context)
        {
            a(context);
            InitializeSource(context, context.GetInputItem());
            FileStore fileSystem = FileStoreFactory.o().a(source);
            string prefix = FuS.a(source.D());
            string operation = context.GetInput("operation");
            bool success = true;
            try
            {
                if (Vn.OQ(operation, "DeleteFile"))
                {
                    // Only DeleteFile reports the store's own result. Copy and move count as
                    // successful unless they throw. An operation name matching none of the three
                    // still resolves both paths, does nothing and reports true.
                    success = fileSystem.qr((new FileEntry(source.W(), ResolvePath(context.GetInput("Path"), prefix))));
                }
                else
                {
                    string sourcePath = ResolvePath(context.GetInput("SourcePath"), prefix);
                    string destinationPath = ResolvePath(context.GetInput("DestinationPath"), prefix);
                    if (Vn.OQ(operation, "CopyFile"))
                    {
                        fileSystem.xg(new FileEntry(source.W(), sourcePath), new FileEntry(source.W(), destinationPath));
                    }
                    else if (Vn.OQ(operation, "MoveFile"))
                    {
                        fileSystem.xs(new FileEntry(source.W(), sourcePath), new FileEntry(source.W(), destinationPath));
                    }
                }
            }
            catch (Exception)
            {
                success = false;
            }
            finally
            {
                context.SetOutput("Success", Vn.cu(success));
                context.PushItem();
                fileSystem.cx();
            }
        }
        public string Info()
        {
            string result = null;
            return result;
        }
        /// <summary>
        /// Copies the input item's attributes into a fresh item, sets its URI from FuS.X, and
        /// applies the same au.F and FuS.F steps as the connection settings copier. Any failure is
        /// rethrown as a MIRORELException carrying Vn.yI's text.
        /// </summary>
        private void InitializeSource(MIRORELContext context, MIRORELItem input)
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
            }
            catch (Exception ex)
            {
                throw new MIRORELException("", Vn.yI(ex));
            }
        }
        /// <summary>
        /// There are three cases. With a prefix failing Vn.cm, a path that passes Vn.KT against "/"
        /// or "\" is appended to source.C() and any other path is used as is. With a prefix, a path
        /// that passes Vn.KT against it has the prefix replaced by "" through Vn.Ku. Any other path
        /// is joined as source.C() + "/" + path.
        /// </summary>
        private string ResolvePath(string path, string prefix)
        {
            string resolved;
            if (Vn.cm(prefix))
            {
                if (Vn.KT(path, "/", true) || Vn.KT(path, "\\", true))
                {
                    resolved = source.C() + path;
                }
                else
                {
                    resolved = path;
                }
            }
            else if (Vn.KT(path, prefix, true))
            {
                resolved = Vn.Ku(path, prefix, "");
            }
            else
            {
                resolved = source.C() + "/" + path;
            }
            return resolved;
        }
    }
}
