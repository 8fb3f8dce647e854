/*
 * A class deriving from FA that exposes three static descriptor strings: a namespace element, and
 * inputs for the email and the password used with Google ClientLogin.
 */
using EvdeFen.Sql;

namespace cg190q
{
    internal class JFw : FA
    {
        public static string M = "<ns prefix='ggl' name='http://www.melmetro.example/ns?GoogleauthOps/v1/' />";
        public static string i = "<input name=email            desc='The email adress used to authenticate with Google. ClientLogin required parameter.' />";
        public static string G = "<input name=password         desc='The password used to authenticate with Google. ClientLogin required parameter.' />";

        public JFw()
        {
        }
    }
}
