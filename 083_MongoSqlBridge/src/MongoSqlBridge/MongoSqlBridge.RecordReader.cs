/*
 * Holds nine text fields of a book record, each backed by its own FieldSource, plus a position
 * counter. Reset calls m on every FieldSource and sets the counter to zero. Each getter returns
 * the string that l gives for its one field, and Clone copies the whole reader in a single step.
 */
namespace MongoSqlBridge
{
    using System;

    internal sealed class RecordReader : ICloneable
    {
        /// <summary>
        /// Set to zero by Reset and read only through CurrentIndex.
        /// </summary>
        private int currentIndex;

        private FieldSource title = new FieldSource();
        private FieldSource author = new FieldSource();
        private FieldSource year = new FieldSource();
        private FieldSource publisher = new FieldSource();
        private FieldSource isbn = new FieldSource();
        private FieldSource summary = new FieldSource();
        private FieldSource genre = new FieldSource();
        private FieldSource language = new FieldSource();
        private FieldSource pages = new FieldSource();

        public RecordReader()
        {
        }

        /// <summary>
        /// Calls m on all nine FieldSource fields, so a FieldSource field added later must also be
        /// added here to be covered.
        /// </summary>
        public void Reset()
        {
            title.m();
            author.m();
            year.m();
            publisher.m();
            currentIndex = 0;
            isbn.m();
            summary.m();
            this.genre.m();
            language.m();
            pages.m();
        }

        /// <summary>
        /// Each getter calls l on its field when it is called and keeps no cached copy of the
        /// result.
        /// </summary>
        public string GetTitle()
        {
            string obj = title.l();

            return obj;
        }

        public string GetAuthor()
        {
            string obj = author.l();

            return obj;
        }

        public string GetYear()
        {
            string obj = year.l();

            return obj;
        }

        public string GetPublisher()
        {
            string obj = publisher.l();

            return obj;
        }

        public int CurrentIndex()
        {
            int result = currentIndex;

            return result;
        }

        public string GetIsbn()
        {
            string obj = isbn.l();

            return obj;
        }

        public string GetSummary()
        {
            string obj = summary.l();

            return obj;
        }

        public string GetGenre()
        {
            string obj = this.genre.l();

            return obj;
        }

        public string GetLanguage()
        {
            string obj = language.l();

            return obj;
        }

        public string GetPages()
        {
            string obj = pages.l();

            return obj;
        }

        /// <summary>
        /// MemberwiseClone copies currentIndex and the nine field values directly, without running
        /// the constructor, the field initializers or Reset.
        /// </summary>
        public object Clone()
        {
            object result = MemberwiseClone();

            return result;
        }
    }
}
