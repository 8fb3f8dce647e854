// The namespace GmailOAuthOperation names with a using directive; none of its types is used by the part's files.
namespace EvdeFen.Sql.ExceptionUtil {
}
