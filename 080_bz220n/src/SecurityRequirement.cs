namespace bz220n {
using bz220n;
/// <summary>
/// Its only state is a requirements table, empty at construction.
/// </summary>
internal class SecurityRequirement {
    private aZm<string, Xqp<string>> requirements = new aZm<string, Xqp<string>>();

  	public SecurityRequirement() {
  	}
}
}
