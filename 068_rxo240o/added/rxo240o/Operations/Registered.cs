namespace rxo240o {
	/// <summary>The cloud OAuth operation that ProviderSetup registers; nothing looks it up, and no cloud storage client is built in.</summary>
	internal class CloudOAuthOperation {
	}

	/// <summary>The engine's create-schema operation that ProviderSetup registers; nothing looks it up.</summary>
	internal class CreateSchemaOperation {
	}

	/// <summary>
	/// A function the provider's SQL knows, by its name, the type of its result and the least and most arguments it
	/// takes (ProviderSetup makes the RTF one: the dialect reads "Column!RTF" as RTF(Column)).
	/// </summary>
	internal class ProviderFunction {
		public ProviderFunction(string name, int resultType, int minArguments, int maxArguments) {
		}
	}

	/// <summary>The provider's functions: d(function) adds one. Nothing in the build looks a function up, so it keeps none.</summary>
	internal static class ProviderFunctions {
		public static void d(ProviderFunction function) {
		}
	}

	/// <summary>
	/// iOf.MM(): the original name of a source that the connection test (TestConnectionOperation) checks without fetching it first. No
	/// source of this provider is such a one, so it names none and every file without a local path is fetched.
	/// </summary>
	internal static class iOf {
		public static string MM() {
			return null;
		}
	}
}
