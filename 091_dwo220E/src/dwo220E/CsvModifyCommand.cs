/*
 * Supplies the CSV pieces that FileModifyCommandBase asks for. el returns a
 * LocalFileInsertOperation, while eO and ez both return a new CsvUpdateDeleteCommand. jw returns
 * the string "csv", and jY defers to LocalFileInsertOperation.E for its value.
 */
using MelmeTro;

namespace dwo220E
{
    class CsvModifyCommand : FileModifyCommandBase
    {
        protected internal override MIRORELOperation el()
        {
            return new LocalFileInsertOperation();
        }
        protected internal override MIRORELOperation eO()
        {
            return new CsvUpdateDeleteCommand();
        }
        protected internal override MIRORELOperation ez()
        {
            return new CsvUpdateDeleteCommand();
        }
        protected internal override string jw()
        {
            return "csv";
        }
        protected internal override string jY(MIRORELContext context)
        {
            return LocalFileInsertOperation.E(context);
        }
    }
}
