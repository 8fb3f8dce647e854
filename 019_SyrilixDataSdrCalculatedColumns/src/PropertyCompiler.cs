using System;
using Syrilix.Common;

namespace Syrilix.Data.Sdr.CalculatedColumns
{
	/// <summary>
	/// Builds a property from a script split into an optional get section and an optional set
	/// section; a script without sections is used whole as the getter.
	/// </summary>
	internal class PropertyCompiler
	{
		// Parameters of Compile method
		private readonly Script _fullScript;

		// Compiled and cached getter and setter
		private MethodCompiler _getterCompiler;
		private MethodCompiler _setterCompiler;

		// Result of compile method
		private CompiledProperty _compiledProperty;

		// Result of the validate method
		private ValidationResults _validationResults;

		public PropertyCompiler(Script fullScript)
		{
			_fullScript = fullScript;
		}

		public ValidationResults Validate()
		{
			// Results are cached, so a second call does not rerun Initialize or add the validation
			// results again.
			if (_validationResults != null)
				return _validationResults;

			_validationResults = Initialize();
			if (!_validationResults.Success)
				return _validationResults;

			// Validate getter
			_validationResults.Add(_getterCompiler.Validate());

			if (!_validationResults.Success)
				return _validationResults;

			// Setter is optional, so it is not an error to have no setter
			if (_setterCompiler != null)
				_validationResults.Add(_setterCompiler.Validate());

			return _validationResults;
		}

		public CompiledProperty Compile()
		{
			if (_compiledProperty != null)
				return _compiledProperty;

			// Only throws if Validate was called earlier; Initialize still runs, so compilers are
			// rebuilt on each call until a property is cached.
			_validationResults?.ThrowIfError();
			Initialize().ThrowIfError();

			var compiledGetter = _getterCompiler.Compile();
			if (compiledGetter.ReturnType == null)
				throw ErrorHandling.CreateException("Could not determine return-type!");

			CompiledMethod compiledSetter = null;
			if (_setterCompiler != null)
				compiledSetter = _setterCompiler.Compile();

			_compiledProperty = new CompiledProperty(compiledGetter, compiledSetter);
			return _compiledProperty;
		}

		private ValidationResults Initialize()
		{
			if (string.IsNullOrEmpty(_fullScript.Body))
				return ValidationResults.CreateError(1, 1, "The expression/script cannot be empty!");

			var parser = new SectionParser(_fullScript.Body);

			// A set section alone is rejected before anything is compiled.
			if (!parser.Contains("get") && parser.Contains("set"))
				return ValidationResults.CreateError(1, 1, "The script/expression is invalid: A setter without a getter is not allowed!");

			// Parse sections of get/set script
			var getterScript = _fullScript.Clone();
			if (parser.Contains("get"))
			{
				var section = parser["get"];
				getterScript.Body = section.Content;
				getterScript.LineOffset = section.Line;
				getterScript.CharacterOffset = section.Character;
			}

			if (IsEmpty(getterScript.Body))
			{
				// Section lines appear to be zero-based, hence the +1; the empty-body error
				// reports line 1, column 1.
				return ValidationResults.CreateError(getterScript.LineOffset + 1, getterScript.CharacterOffset,
					"The script/expression is invalid: An empty getter is not allowed!");
			}

			// Try to compile getter-method, to get return-type of the property
			// (which will only work, if the getter does not contain compiler-errors)
			_getterCompiler = new MethodCompiler(getterScript, false);

			if (parser.Contains("set"))
			{
				var section = parser["set"];
				if (IsEmpty(section.Content))
					return ValidationResults.CreateError(section.Line + 1, section.Character, "The script/expression is invalid: An empty setter is not allowed!");

				var setterScript = _fullScript.Clone();
				setterScript.Body = section.Content;
				setterScript.LineOffset = section.Line;
				setterScript.CharacterOffset = section.Character;

				// The setter is compiled as void, so its returns are rewritten and it needs no
				// result.
				setterScript.IsVoid = true;

				// Try to get return-type of getter, so we can add an artificial argument 'value'
				// in the setter, which will contain the value being set
				Type returnType = null;
				// A getter that fails to compile only leaves 'value' undeclared; its error is
				// reported when the getter itself is validated.
				try
				{
					returnType = _getterCompiler.Compile().ReturnType;
				}
				catch (Exception)
				{
					// ignored
				}

				if (returnType != null)
					setterScript.AddArgument("value", returnType);

				// Try to compile setter-method
				_setterCompiler = new MethodCompiler(setterScript, false);
			}

			return ValidationResults.Empty;
		}

		private static bool IsEmpty(string body)
		{
			if (body == null)
				return true;

			return string.IsNullOrEmpty(body.Trim());
		}
	}
}
