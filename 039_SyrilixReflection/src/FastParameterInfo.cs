/*
 * Wraps a ParameterInfo, returning its name directly and its type as a FastType obtained from
 * FastReflection.Reflect through a SingleItemCache.
 */
using System.Reflection;
using Syrilix.Common;

namespace Syrilix.Reflection
{
    public class FastParameterInfo
    {
        private readonly ParameterInfo _parameterInfo;
        private readonly SingleItemCache<FastType> _parameterType;

        public FastParameterInfo(ParameterInfo parameterInfo)
        {
            _parameterInfo = parameterInfo;
            _parameterType = new SingleItemCache<FastType>(() => FastReflection.Reflect(parameterInfo.ParameterType));
        }

        public FastType ParameterType
        {
            get { return _parameterType.Get(); }
        }

        public string Name
        {
            get { return _parameterInfo.Name; }
        }

        /// <summary>
        /// Returns the parameter's name, not its type.
        /// </summary>
        public override string ToString()
        {
            return _parameterInfo.Name;
        }
    }
}
