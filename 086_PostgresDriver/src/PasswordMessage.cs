namespace PostgresDriver {
/// <summary>
/// Replaces the base payload with a hash from the connection's AuthenticationEngine over user,
/// password, the stored salt and GetText().
/// </summary>
internal sealed class PasswordMessage : BinaryPayloadMessage {
  private byte[] salt;

  public PasswordMessage(byte[] salt){
    this.salt = salt;
  }

  protected internal override byte[] BuildPayload(ExecutionBase context){
    AuthenticationEngine au = context.GetConnection().GetStatementFactory();
    byte[] ret = au.HashPassword(context.GetConnection().GetUser(), context.GetConnection().GetPassword(), salt, this.GetText());
    return ret;
  }
}
}
