/*
 * Part of a class whose private constructor allows creating instances only from inside the class.
 */
namespace dno220X
{
  internal partial class EAn
  {
    private static fzv<string, fzv<string, string>> fdh;
    private fzv<string, string> fdj = new fzv<string, string>();

    private EAn()
    {
    }
  }
}
