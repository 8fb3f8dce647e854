namespace djo250e
{
    /// <summary>
    /// Output stream that passes written data on to an underlying transport.
    /// </summary>
    internal sealed class TransportOutputStream : Kjj
    {
        private Luu transport;
        private bool closeOnFinish = false;

        /// <summary>
        /// Creates a new instance of <see cref="TransportOutputStream"/>
        /// </summary>
        /// <param name="transport">The transport that receives the written data.</param>
        /// <param name="closeOnFinish">Whether the transport is closed when the stream is finished.</param>
        public TransportOutputStream(Luu transport, bool closeOnFinish)
        {
            this.transport = transport;
            this.closeOnFinish = closeOnFinish;
        }

        /// <summary>
        /// Writes a single byte.
        /// </summary>
        public override void lDV(int value)
        {
            TransportOutputStream stream = this;
            byte[] buffer = new byte[1];
            buffer[0] = (byte)value;
            stream.TK(buffer, 0, 1);
        }

        /// <summary>
        /// Writes a block of bytes.
        /// </summary>
        public override void TK(byte[] buffer, int offset, int count)
        {
            // Every block write passes false, so it never signals the end of the data.
            transport.N(buffer, offset, count, false);
        }

        /// <summary>
        /// Signals the end of the data and closes the transport if requested.
        /// </summary>
        public override void Vo()
        {
            try
            {
                try
                {
                    // A zero-length write with the last argument true marks the end of the data;
                    // GLz.dzu supplies the buffer so no new array is needed.
                    transport.N(GLz.dzu, 0, 0, true);
                }
                catch (System.Exception error)
                {
                    // Any failure from the end marker is rethrown as Krx with the original as its
                    // cause.
                    throw new Krx(error);
                }
            }
            finally
            {
                // The finally block runs whether or not the end marker succeeded, so a transport
                // set to close on finish is closed even after a failure.
                bool keepOpen = !closeOnFinish;
                if (!keepOpen)
                {
                    transport.PQ();
                }
            }
        }
    }
}
