/*
 * Base for columns whose value comes from Evaluate2, which ComputeValue calls directly. They
 * report no type name, and int.MaxValue as both index and position.
 */
namespace ActiveDirectoryProvider.Settings
{
    internal abstract class ComputedValueColumn : ColumnBase, IExpression, IColumn, IOutputColumn, IValue
    {
        protected abstract IValue Evaluate2(IValueList scope);

        protected ComputedValueColumn(string name, IColumn parent) : base(name, parent)
        {
        }

        protected override IValue ComputeValue(IValueList scope)
        {
            return Evaluate2(scope);
        }

        public override string GetTypeName()
        {
            return null;
        }

        public override int GetIndex()
        {
            return 2147483647;
        }

        public override int GetPosition()
        {
            return 2147483647;
        }

        public override IColumn[] GetSelfArray()
        {
            return new IColumn[]
            {
                this
            };
        }
    }
}
