namespace Syrilix.Data.Synchronization.Common
{
    /// <summary>
    /// A computed column of a data entity: its name and the expression that fills it.
    /// </summary>
    public class DynamicColumnDefinition : IDynamicColumnDefinition
    {
        public DynamicColumnDefinition()
        {
        }

        public DynamicColumnDefinition(string name, string expression)
        {
            Name = name;
            Expression = expression;
        }

        public string Name { get; set; }

        public string Expression { get; set; }
    }
}
