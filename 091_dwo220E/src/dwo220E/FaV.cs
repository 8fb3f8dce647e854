using MelmeTro;

namespace dwo220E
{
    class FaV : FnJ
    {
        /// <summary>
        /// Supplies the operation objects and the "csv" extension for this provider.
        /// </summary>
        protected internal override MIRORELOperation el()
        {
            MIRORELOperation operation = new LocalFileInsertOperation();
            return operation;
        }
        protected internal override MIRORELOperation eO()
        {
            MIRORELOperation operation = new Far();
            return operation;
        }
        /// <summary>
        /// This uses the same operation type as eO.
        /// </summary>
        protected internal override MIRORELOperation ez()
        {
            MIRORELOperation operation = new Far();
            return operation;
        }
        protected internal override string jw()
        {
            string extension = "csv";
            return extension;
        }
        protected internal override string jY(MIRORELContext context)
        {
            string result = LocalFileInsertOperation.E(context);
            return result;
        }
    }
}
