namespace rxo240o {
  /// <summary>
  /// Callback for passphrase prompts. The implementation replaces passphrase[0] to supply the value
  /// that will be used.
  /// </summary>
  internal abstract class PassphraseCallback : ComponentBase {
    public abstract void PP(string user, string keyId, string[] passphrase);

    public PassphraseCallback(object owner) : base(owner) {
    }
  }
}
