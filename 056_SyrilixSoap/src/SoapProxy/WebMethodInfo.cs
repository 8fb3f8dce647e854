/*
 * Immutable description of one web method: its name and its input and output parameters, set once
 * in the constructor.
 */
namespace Syrilix.Soap.SoapProxy
{
   public class WebMethodInfo
   {
      private readonly string _name;
      private readonly WebMethodParameter[] _inputParameters;
      private readonly WebMethodParameter[] _outputParameters;

      public WebMethodInfo(string name,
         WebMethodParameter[] inputParameters,
         WebMethodParameter[] outputParameters)
      {
         _name = name;
         _inputParameters = inputParameters;
         _outputParameters = outputParameters;
      }

      public string Name
      {
         get { return _name; }
      }

      /// <summary>
      /// The stored arrays are returned as they are, so their elements can still be changed through
      /// them.
      /// </summary>
      public WebMethodParameter[] InputParameters
      {
         get { return _inputParameters; }
      }

      public WebMethodParameter[] OutputParameters
      {
         get { return _outputParameters; }
      }
   }
}
