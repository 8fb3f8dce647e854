namespace Syrilix.UI.Common
{
    /// <summary>
    /// One choice of a property: the text shown and the value it stands for.
    /// </summary>
    public interface IOption<T>
    {
        string DisplayName { get; set; }

        T Value { get; set; }
    }

    public class Option<T> : IOption<T>
    {
        public string DisplayName { get; set; }

        public T Value { get; set; }

        public override string ToString() => DisplayName;
    }
}
