/*
 * Wraps a ConstructorInfo, exposing its parameters as FastParameterInfo objects built from a
 * factory held in a SingleItemCache, and creates instances through ordinary reflection Invoke
 * rather than through a compiled delegate.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Syrilix.Common;

namespace Syrilix.Reflection
{
    public class FastConstructorInfo
    {
        private readonly SingleItemCache<IEnumerable<FastParameterInfo>> _parameters;
        private readonly ConstructorInfo _constructorInfo;
        public FastConstructorInfo(ConstructorInfo constructorInfo)
        {
            _constructorInfo = constructorInfo;
            _parameters = new SingleItemCache<IEnumerable<FastParameterInfo>>(RetrieveParameters);
        }

        /// <summary>
        /// Select is deferred, so each enumeration of the returned sequence creates new
        /// FastParameterInfo wrappers over the array fetched here.
        /// </summary>
        private IEnumerable<FastParameterInfo> RetrieveParameters()
        {
            ParameterInfo[] parameters = _constructorInfo.GetParameters();
            return parameters.Select(x => new FastParameterInfo(x));
        }

        public IEnumerable<FastParameterInfo> Parameters
        {
            get { return _parameters.Get(); }
        }

        /// <summary>
        /// Passes an empty argument array, so a constructor that takes parameters makes Invoke
        /// throw TargetParameterCountException.
        /// </summary>
        public object Invoke()
        {
            object instance = _constructorInfo.Invoke(new object[0]);
            return instance;
        }

        /// <summary>
        /// Copies the arguments into an array in order; an exception thrown inside the constructor
        /// arrives wrapped in TargetInvocationException.
        /// </summary>
        public object Invoke(IEnumerable<object> arguments)
        {
            object instance = _constructorInfo.Invoke(arguments.ToArray());
            return instance;
        }
    }
}
