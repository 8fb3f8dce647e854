using dwo220E;
using Xunit;

namespace BackEnd.Tests.Provider091
{
    /// <summary>
    /// The REST provider's embedded FTP client (FtpClient): its settings are kept, but it reaches no server: a download
    /// from an FTP URL is refused with a clear error.
    /// </summary>
    public class FtpClientTests
    {
        [Fact]
        public void AnFtpDownloadIsRefused()
        {
            FtpClient client = new FtpClient(null, null);
            client.dM("ftp://ann:secret@localhost:2121/reports/orders.csv");
            Assert.Equal(2121, client.CE());
            Assert.Equal("True", client.h("UseEPSV=True") + client.h("UseEPSV"));
            Pru error = Assert.Throws<Pru>(() => client.Q());
            Assert.Equal("FTP connections are not available here.", error.Message);
            Assert.False(client.TK());
        }
    }
}
