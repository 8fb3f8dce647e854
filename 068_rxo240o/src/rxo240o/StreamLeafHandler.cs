using System;
using System.IO;

namespace rxo240o
{
    /// <summary>
    /// A stream extractor leaf handler with the features of:
    /// reading, parse, pause ,resume.
    /// </summary>
    internal abstract class StreamLeafHandler : IArchiveListener, ICharReceiver
    {
        /// <summary>
        /// A Constructor.
        /// <param name="minusUpyProducer">Contains the graph of parameter;
        /// mustn't be null.</param>
        /// </summary>
        protected StreamLeafHandler(ArchiveExtractor minusUpyProducer)
        {
            B = minusUpyProducer;
            // The handler's output goes to progress events instead of a file.
            B.V("WriteToProgressEvent=true");
            B.V("WriteToFile=false");
        }

        /// <summary>
        /// Set the inner handler.
        /// </summary>
        /// <param name="fileName">File name.</param>
        public virtual void RW(string fileName)
        {
            B.m(this);
            fileNames = fileName;
            // Initialize the ParserHolder
            _parserHolder = new XmlByteDecoder(4096, this);
        }

        public void j(IPartCharReader docHandler)
        {
            m_docHandler = docHandler;
        }

        /// <summary>
        /// This method is called when some characters is to be sent.
        /// </summary>
        /// <param name="array">The character array to be sent.</param>
        /// <param name="offset">The offset of the character array.</param>
        /// <param name="length">The length of the character array.</param>
        public void MQ(char[] array, int offset, int length)
        {
            m_docHandler.NB(array, offset, length);
        }

        public void YO(int namespaceno, string[] qua)
        {
        }

        /// <summary>
        /// Sends the text in buffer to the parser and parses the data.
        /// </summary>
        /// <param name="buffer">Byte buffer of the data to be sent.</param>
        /// <param name="name">Entry name.</param>
        /// <param name="entityCode">Entry code.</param>
        /// <param name="entityAddress">Entry address.</param>
        public virtual void JB(byte[] buffer, string name, long entityCode, int entityAddress)
        {
            if (buffer != null && m_docHandler != null)
            {
                try
                {
                    _parserHolder.m(buffer, 0, buffer.Length);
                }
                catch (Exception exception)
                {
                    // Wraps any parser failure, keeping its message and the inner exception.
                    throw new Exception(exception.Message, exception);
                }
            }
        }

        public void Yx(string[] content, bool[] isEscape)
        {
        }

        public void Ml(string startElement, int namespacei, int qnamei, string content, bool[] isEmpty)
        {
        }

        public void YA(int endElement, bool[] isClosing)
        {
        }

        /// <summary>
        /// Releases all resources used by this handler.
        /// </summary>
        public abstract void Ue();

        /// <summary>
        /// Reads the next available portion of the document and delivers it to parser. The current
        /// available portion of the document may contain multiple XML tags, hence method would return
        /// the flag describing the state of the reading action.
        /// The application should process the available data and call this method again to continue
        /// the reading of the contents of the document.
        /// </summary>
        /// <returns><code>true</code>, there is more data to extract; <code>false</code>,
        /// no more data available</returns>
        public abstract bool UD();

        public virtual void Rv(int newIndex)
        {
        }

        /// <summary>
        /// Extractor handler.
        /// </summary>
        public ArchiveExtractor B;

        /// <summary>
        /// File name.
        /// </summary>
        protected string fileNames;

        /// <summary>
        /// DocumentEventListener object.
        /// </summary>
        protected IPartCharReader m_docHandler;

        /// <summary>
        /// Parser to parse the xml files. Used to read the SheetData element in the xml to parse units.
        /// </summary>
        protected XmlByteDecoder _parserHolder;
    }
}
