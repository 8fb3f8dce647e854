using System;
using System.Windows.Forms;

namespace bao220o
{
    class Sl
    {
        static EFp sharedInstance = new EFp();

        public static string t(string password, byte[] data)
        {
            if (password.Length > 16)
            {
                throw new Exception("The password of encrypt should be less than 16 bit.");
            }
            if (password.Length < 16)
            {
                password = i(password, ' ', 16);
            }
            try
            {
                EFF cipher = new EFF();
                byte[] keyBytes = TextHelpers.NW(password, "utf-8");
                cipher.A(keyBytes, 0, keyBytes.Length);
                cipher.c(1);
                cipher.l(0);
                cipher.h(data);
                cipher.o();
                byte[] result = cipher.l();
                return TextHelpers.NE(result);
            }
            catch (Exception ex)
            {
                throw new Exception("Unable to decrypt value: " + ex.Message);
            }
        }

        public static byte[] X(string password, string encrypted)
        {
            if (password.Length > 16)
            {
                throw new Exception("The password of decrypt should be less than 16 bit.");
            }
            if (password.Length < 16)
            {
                password = i(password, ' ', 16);
            }
            try
            {
                EFF cipher = new EFF();
                cipher.c(1);
                cipher.l(0);
                cipher.v(password);
                cipher.h(TextHelpers.Nx(encrypted));
                cipher.U();
                byte[] result = cipher.l();
                return result;
            }
            catch (Exception ex)
            {
                throw new Exception("Unable to decrypt value: " + ex.Message);
            }
        }

        public static string i(string value, char padChar, int length)
        {
            string result = value;
            for (int index = value.Length; index < length; index++)
            {
                result = result + padChar;
            }
            return result;
        }
    }
}
