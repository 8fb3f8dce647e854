/*
 * Decodes Redis protocol (RESP) reply lines by their first character: '+' simple string, ':'
 * integer, '$' bulk string and '*' array, with '-' error replies turned into exceptions. Every
 * parser calls ThrowIfError first. ParseArray reads further lines from the ReadBuffer and recurses
 * into nested arrays.
 */
using EvdeFen.Sql;
using System;
using System.Runtime.CompilerServices;

namespace App.ProviderMetadata
{
    internal sealed class ReplyParser
    {
        public ReplyParser() {}

        /// <summary>
        /// An empty reply fails at reply[0] with IndexOutOfRangeException. An error whose message
        /// starts with MOVED, the Redis cluster redirection, becomes RedirectionException, which
        /// ClusterKeyRouter catches to replay the key on another node. Any other error becomes
        /// RedisCommandException.
        /// </summary>
        protected internal static void ThrowIfError(string reply)
        {
            char prefix = reply[0];
            string message;
            bool skip = !(prefix == '-');
            if (!skip)
            {
                message = StringHelper.o(reply, 1, reply.Length);
                skip = !message.StartsWith("MOVED");
                if (!skip)
                {
                    throw new RedirectionException(message);
                }
                else
                {
                    throw new RedisCommandException("RedisResponseHandler", message);
                }
            }
        }

        /// <summary>
        /// Returns null for any reply that does not start with '+'.
        /// </summary>
        internal static string ParseSimpleString(string reply)
        {
            ThrowIfError(reply);
            char prefix = reply[0];
            string value;
            bool skip = !(prefix == '+');
            if (!skip)
            {
                value = StringHelper.o(reply, 1, reply.Length);
            }
            else
            {
                value = null;
            }

            return value;
        }

        /// <summary>
        /// A reply without ':' yields 0, the same result as a real zero.
        /// </summary>
        internal static int ParseInteger(string reply)
        {
            ThrowIfError(reply);
            char prefix = reply[0];
            int value;
            bool skip = !(prefix == ':');
            if (!skip)
            {
                value = ConnectionStringParser.G(StringHelper.o(reply, 1, reply.Length), 0);
            }
            else
            {
                value = 0;
            }

            return value;
        }

        /// <summary>
        /// The prefix is not checked here. A negative length, as in the null bulk reply "$-1",
        /// returns null without reading; otherwise ReadString is called on the buffer with that
        /// length.
        /// </summary>
        internal static string ParseBulkString(string reply, ReadBuffer buffer)
        {
            ThrowIfError(reply);
            int length = ConnectionStringParser.G(StringHelper.o(reply, 1, reply.Length), 0);
            string value;
            bool present = length >= 0;
            if (!present)
            {
                value = null;
            }
            else
            {
                value = buffer.ReadString(length);
            }

            return value;
        }

        /// <summary>
        /// Returns null unless the reply starts with '*'. Each element header is read with
        /// ReadLine, so the buffer must sit just after the array header. Any element prefix other
        /// than '+', '$', '*' or ':', including '-', throws RedisCommandException.
        /// </summary>
        internal static ItemList<object> ParseArray(string reply, ReadBuffer buffer)
        {
            ThrowIfError(reply);
            char prefix = reply[0];
            ItemList<object> items;
            bool skip = prefix != '*';
            if (!skip)
            {
                int count = ConnectionStringParser.G(StringHelper.o(reply, 1, reply.Length), 0);
                items = new ItemList<object>();
                for (int index = 0; index < count; index++)
                {
                    reply = buffer.ReadLine();
                    prefix = reply[0];
                    skip = !(prefix == '+');
                    if (!skip)
                    {
                        items.Add(ParseSimpleString(reply));
                        continue;
                    }

                    skip = !(prefix == '$');
                    if (!skip)
                    {
                        items.Add(ParseBulkString(reply, buffer));
                        continue;
                    }

                    skip = !(prefix == '*');
                    if (!skip)
                    {
                        ItemList<object> nested = ParseArray(reply, buffer);
                        items.Add(nested);
                        continue;
                    }

                    skip = !(prefix == ':');
                    if (!skip)
                    {
                        items.Add(ConnectionStringParser.yo(ParseInteger(reply)));
                        continue;
                    }

                    throw new RedisCommandException("CoreException", "unknown field in array");
                }

                ItemList<object> result = items;
                return result;
            }
            else
            {
                return null;
            }
        }
    }
}
