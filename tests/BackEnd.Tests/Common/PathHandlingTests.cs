using System.IO;
using System.Linq;
using System.Text;
using Syrilix.CloudConnector.Common;
using Syrilix.Common;
using Xunit;

namespace BackEnd.Tests.Common
{
    public class PathHandlingTests
    {
        [Theory]
        [InlineData("http://server/sites/a/report.final.docx", '/', "report.final", "docx", "server")]
        [InlineData("/sites/a/readme", '/', "readme", "", "sites")]
        [InlineData(@"\\server\share\data.csv", '\\', "data", "csv", "server")]
        [InlineData("top.txt", '/', "top", "txt", "top.txt")]
        public void FilePathSplitsAndRebuildsAPath(string path, char separator, string fileName, string extension, string rootElement)
        {
            FilePath filePath = FilePath.Create(path, separator);

            Assert.Equal(fileName, filePath.FileName);
            Assert.Equal(extension, filePath.Extension);
            Assert.Equal(rootElement, filePath.RootElement);
            Assert.Equal(path, filePath.ToString());
        }

        [Fact]
        public void FilePathRenamesTheFileAndTheRootInPlace()
        {
            FilePath filePath = FilePath.Create("http://server/sites/a/report.docx", '/');

            filePath.FileName = "summary";
            filePath.RootElement = "other";

            Assert.Equal("http://other/sites/a/summary.docx", filePath.ToString());
        }

        [Fact]
        public void SubPathFileSystemWorksRelativeToItsFolder()
        {
            var inner = new InMemoryFileSystem();
            var sub = new SubPathFileSystem(inner, Path.Combine("root", "sub"));
            byte[] content = Encoding.UTF8.GetBytes("hello");

            using (Stream stream = sub.Create(Path.Combine("a", "f.txt")))
            {
                stream.Write(content, 0, content.Length);
            }

            Assert.True(inner.Exists(Path.Combine("root", "sub", "a", "f.txt")));
            Assert.True(inner.Exists(Path.Combine("ROOT", "Sub", "a")));
            Assert.False(inner.Exists(Path.Combine("root", "su")));
            Assert.Equal(new[] { Path.Combine("a", "f.txt") }, sub.GetFilenames(string.Empty).ToArray());
            Assert.Empty(sub.GetFilenames(Path.Combine("a", "f.txt")));
            Assert.Equal("hello", sub.ReadAsString(Path.Combine("a", "f.txt")));
        }

        [Fact]
        public void FileSystemCreatesAFileNamedWithoutAFolder()
        {
            string name = System.Guid.NewGuid().ToString("N") + ".txt";
            try
            {
                new Syrilix.CloudConnector.Common.FileSystem().Create(name).Dispose();

                Assert.True(File.Exists(name));
            }
            finally
            {
                File.Delete(name);
            }
        }

        [Fact]
        public void MergedFileSystemDeletesTheFileFromTheFileSystemThatHoldsIt()
        {
            var empty = new InMemoryFileSystem();
            var holder = new InMemoryFileSystem();
            holder.Add("f.txt", Encoding.UTF8.GetBytes("hello"));

            new MergedFileSystem(empty, holder).Delete("f.txt");

            Assert.False(holder.Exists("f.txt"));
        }
    }
}
