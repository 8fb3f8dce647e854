using System;

namespace Syrilix.Web
{
    /// <summary>
    /// Named values (dotted names reach properties) that the steps of a described sign-in share.
    /// </summary>
    public interface IValueStore
    {
        void SetValue(String name, Object value);

        Object GetValue(String key);

        Boolean Contains(String propertyName);
    }
}
