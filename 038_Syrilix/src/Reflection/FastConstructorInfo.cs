/*
 * Wraps a ConstructorInfo. It exposes the constructor's parameters as FastParameterInfo objects
 * obtained through a SingleItemCache, and its Invoke helpers call the constructor by reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Syrilix.Common;

namespace Syrilix.Reflection
{
    internal class FastConstructorInfo
    {
        private readonly SingleItemCache<IEnumerable<FastParameterInfo>> _parameters;
        private readonly ConstructorInfo _constructorInfo;

        public FastConstructorInfo(ConstructorInfo constructorInfo)
        {
            _constructorInfo = constructorInfo;

            _parameters = new SingleItemCache<IEnumerable<FastParameterInfo>>(RetrieveParameters, int.MaxValue);
        }

        public IEnumerable<FastParameterInfo> Parameters
        {
            get
            { return _parameters.Get(); }
        }

        public Object Invoke()
        {
            // An empty argument array serves parameterless constructors; ConstructorInfo.Invoke
            // itself reports a wrong argument count.
            return _constructorInfo.Invoke(new object[0]);
        }

        public Object Invoke(IEnumerable<Object> arguments)
        {
            return _constructorInfo.Invoke(arguments.ToArray());
        }

        private IEnumerable<FastParameterInfo> RetrieveParameters()
        {
            // The Select is not materialised, so each enumeration of the returned sequence creates
            // new FastParameterInfo objects.
            return _constructorInfo.GetParameters().Select(x => new FastParameterInfo(x));
        }
    }
}
