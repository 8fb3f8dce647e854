/*
 * Request settings where Start and Limit default to -1 and Timeout to 60, plus three mode
 * constants.
 */
namespace ft220W
{
    internal class RequestOptions
    {
        public int Start = -1;
        public int Timeout = 60;
        public int Limit = -1;
        public RequestOptions() { }
        public static int ModeNone = 0, ModeFirst = 1, ModeSecond = 2;
    }
}
