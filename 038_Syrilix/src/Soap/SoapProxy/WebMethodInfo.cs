/*
 * Holds a read-only description of one web method, made of its name and its input and output
 * parameter arrays. A keyed collection indexes these descriptions by method name.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Syrilix.Soap.SoapProxy
{
    class WebMethodInfo
    {
        private readonly string _name;
        private readonly WebMethodParameter[] _inputParameters;
        private readonly WebMethodParameter[] _outputParameters;

        public WebMethodInfo(string name, WebMethodParameter[] inputParameters, WebMethodParameter[] outputParameters)
        {
            _name = name;
            _inputParameters = inputParameters;
            _outputParameters = outputParameters;
        }

        public string Name
        {
            get { return _name; }
        }

        public WebMethodParameter[] InputParameters
        {
            get { return _inputParameters; }
        }

        public WebMethodParameter[] OutputParameters
        {
            get { return _outputParameters; }
        }
    }

    class WebMethodInfoCollection : KeyedCollection<string, WebMethodInfo>
    {
        /// <summary>
        /// The method name is the key, so adding two methods with the same name throws.
        /// </summary>
        protected override string GetKeyForItem(WebMethodInfo webMethodInfo)
        {
            return webMethodInfo.Name;
        }

        public List<string> GetMethodNameList()
        {
            // KeyedCollection may not have built its lookup dictionary yet, such as when empty, so
            // null yields an empty list; the result is a sorted copy.
            List<string> _methodNames = Dictionary != null ? Dictionary.Keys.ToList() : new List<string>();
            _methodNames.Sort();

            return _methodNames;
        }
    }
}
