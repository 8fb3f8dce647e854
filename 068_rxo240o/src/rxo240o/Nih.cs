namespace rxo240o
{
    /// <summary>
    /// This class is for extracting stream that reads the streams from the Excel file.
    /// </summary>
    internal sealed class Nih : StreamLeafHandler
    {
        /// <summary>
        /// A Constructor.
        /// <param name="extractorHandler">Contains the graph of parameter;
        /// mustn't be null.</param>
        /// </summary>
        public Nih(ArchiveExtractor extractorHandler) : base(extractorHandler)
        {
        }

        /// <summary>
        /// The method of reading data from file and then extracting.
        /// </summary>
        /// <returns>Always false, as the whole file is extracted at once.</returns>
        public override bool UD()
        {
            this.B.UD(fileNames);
            bool flag = false;
            return flag;
        }

        /// <summary>
        /// Release all of the resource that this object has used.
        /// </summary>
        public override void Ue()
        {
        }
    }
}
