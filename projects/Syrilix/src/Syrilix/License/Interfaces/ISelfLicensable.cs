namespace Syrilix.License.Interfaces
{
    /// <summary>
    /// A connection that carries and checks its own licence.
    /// </summary>
    public interface ISelfLicensable
    {
        bool IsLicensed();
    }
}
