/*
 * Serialization surrogate for exceptions. On write it stores the exception under one key,
 * replacing it with a SerializableExceptionWrapper when the runtime type lacks the Serializable
 * flag. On read it returns whatever was stored under that key, typed as Exception.
 */
using System.Runtime.Serialization;

namespace Syrilix.Data.Synchronization.Persistence
{
    internal class ExceptionSurrogate : ISerializationSurrogate
    {
        public void GetObjectData(object obj, SerializationInfo info, StreamingContext context)
        {
            global::System.Exception ex = (global::System.Exception)obj;

            if (obj.GetType().IsSerializable)
            {
                info.AddValue("SerializableException", obj);
            }
            else
            {
                info.AddValue("SerializableException", new SerializableExceptionWrapper(ex));
            }
        }

        public object SetObjectData(object obj, SerializationInfo info, StreamingContext context, ISurrogateSelector selector)
        {
            return info.GetValue("SerializableException", typeof(global::System.Exception));
        }
    }
}
