/*
 * Holds four integers fixed at construction and returns each through its own accessor method;
 * nothing changes them afterwards.
 */
namespace MongoSqlBridge
{
    internal class MessageHeader
    {
        private int messageLength;
        private int requestId;
        private int responseTo;
        private int opCode;

        /// <summary>
        /// Stores the arguments as given, with no check of sign or range, so zero or negative
        /// values come back unchanged.
        /// </summary>
        public MessageHeader(int messageLength, int requestId, int responseTo, int opCode)
        {
            this.messageLength = messageLength;
            this.requestId = requestId;
            this.responseTo = responseTo;
            this.opCode = opCode;
        }

        public int MessageLength()
        {
            int value = messageLength;
            return value;
        }

        public int RequestId()
        {
            int value = requestId;
            return value;
        }

        public int ResponseTo()
        {
            int value = responseTo;
            return value;
        }

        public int OpCode()
        {
            int value = opCode;
            return value;
        }
    }
}
