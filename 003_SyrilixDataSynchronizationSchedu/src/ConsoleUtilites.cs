/*
 * Asks a question on the console with " (y/n)" appended and blocks until the user presses y or n.
 */
using System;

namespace Syrilix.Data.Synchronization.Scheduler
{
    public static class ConsoleUtilites
    {
        const char YES_CHAR = 'y';
        const char NO_CHAR = 'n';
        const string CHOICE_FORMAT = " ({0}/{1})";

        public static bool ReadYesNo(string message)
        {
            var choices = string.Format(CHOICE_FORMAT, YES_CHAR, NO_CHAR);
            Console.WriteLine(message + choices);

            var keyInfo = new ConsoleKeyInfo();

            // Keys are read without echo. Any key other than lowercase y or n, including uppercase
            // Y, is ignored and the loop waits again.
            while (keyInfo.KeyChar != NO_CHAR && keyInfo.KeyChar != YES_CHAR)
            {
                keyInfo = Console.ReadKey(true);

                if (keyInfo.KeyChar == NO_CHAR)
                {
                    return false;
                }

                if (keyInfo.KeyChar == YES_CHAR)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
