/*
 * Wraps a ParameterInfo, giving its name and its type reflected as a FastType. The type lookup
 * through FastReflection.Reflect sits behind a SingleItemCache and is not run in the constructor
 * itself.
 */
using System.Reflection;
using Syrilix.Common;

namespace Syrilix.Reflection
{
    internal class FastParameterInfo
    {
        private readonly ParameterInfo _parameterInfo;
        private readonly SingleItemCache<FastType> _parameterType;

        public FastParameterInfo(ParameterInfo parameterInfo)
        {
            _parameterInfo = parameterInfo;
            _parameterType = new SingleItemCache<FastType>(() => FastReflection.Reflect(parameterInfo.ParameterType), int.MaxValue);
        }

        public FastType ParameterType
        {
            get
            { return _parameterType.Get(); }
        }

        public string Name
        {
            get { return _parameterInfo.Name; }
        }

        public override string ToString()
        {
            return _parameterInfo.Name;
        }
    }
}
