/*
 * Wraps a MethodInfo, exposing its parameters as FastParameterInfo objects from a SingleItemCache
 * and invoking the method through MethodInfo.Invoke rather than through a compiled delegate.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Syrilix.Common;

namespace Syrilix.Reflection
{
    public class FastMethodInfo
    {
        private readonly MethodInfo _methodInfo;
        private readonly SingleItemCache<IEnumerable<FastParameterInfo>> _parameters;

        public FastMethodInfo(MethodInfo methodInfo)
        {
            _methodInfo = methodInfo;
            _parameters = new SingleItemCache<IEnumerable<FastParameterInfo>>(RetrieveParameters);
        }

        public IEnumerable<FastParameterInfo> Parameters
        {
            get { return _parameters.Get(); }
        }

        /// <summary>
        /// The arguments are copied to an array in order; for a static method the instance is
        /// ignored, and an exception from the method arrives wrapped in TargetInvocationException.
        /// </summary>
        public object Invoke(object instance, IEnumerable<object> arguments)
        {
            return _methodInfo.Invoke(instance, arguments.ToArray());
        }

        /// <summary>
        /// Select is deferred here, so each enumeration of Parameters builds new wrappers over the
        /// same parameter array.
        /// </summary>
        private IEnumerable<FastParameterInfo> RetrieveParameters()
        {
            var parameters = _methodInfo.GetParameters();
            return parameters.Select(x => new FastParameterInfo(x));
        }
    }
}
