/*
 * Wraps a MethodInfo, exposing its parameters as FastParameterInfo objects and invoking it by
 * reflection on a given target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Syrilix.Common;

namespace Syrilix.Reflection
{
    internal class FastMethodInfo
    {
        private readonly MethodInfo _methodInfo;
        private readonly SingleItemCache<IEnumerable<FastParameterInfo>> _parameters;

        public FastMethodInfo(MethodInfo methodInfo)
        {
            _methodInfo = methodInfo;

            _parameters = new SingleItemCache<IEnumerable<FastParameterInfo>>(RetrieveParameters, int.MaxValue);
        }

        public IEnumerable<FastParameterInfo> Parameters
        {
            get
            { return _parameters.Get(); }
        }

        public Object Invoke(object instance, IEnumerable<object> arguments)
        {
            // Arguments are copied into an array in enumeration order. For a static method,
            // MethodInfo.Invoke ignores the instance.
            return _methodInfo.Invoke(instance, arguments.ToArray());
        }

        private IEnumerable<FastParameterInfo> RetrieveParameters()
        {
            // As with the constructor wrapper, this Select is deferred and builds fresh wrappers
            // on each enumeration.
            return _methodInfo.GetParameters().Select(x => new FastParameterInfo(x));
        }
    }
}
