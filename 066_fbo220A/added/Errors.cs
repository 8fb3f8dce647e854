namespace fbo220A {
	using System;

	/// <summary>An error of the provider: its code and message.</summary>
	internal class MR : Exception {
		public readonly string Code;

		public MR(string code, string message) : base(message) {
			Code = code;
		}
	}

	/// <summary>An error an operation (or the service it calls) gives.</summary>
	internal class ProcedureException : MR {
		public ProcedureException(string code, string message) : base(code, message) {
		}
	}

	/// <summary>The service found no resource at the address (UpdateCommand).</summary>
	internal class ResourceNotFoundException : ProcedureException {
		public ResourceNotFoundException(string message) : base("404", message) {
		}
	}
}
