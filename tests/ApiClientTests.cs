using System.Text;
using System.Threading.Tasks;
using Hashing;
using Xunit;

namespace Launcher.Tests
{
    public class ApiClientTests
    {
        [Fact]
        public async Task FetchStatus_GivesNullForARefusedConnectionOrAnUnexpectedBody()
        {
            Assert.Null(await ApiClient.FetchStatus("http://127.0.0.1:" + LoopbackServer.FreePort() + "/", "account", "key"));
            using (var server = new LoopbackServer(200, Encoding.UTF8.GetBytes("<html>maintenance</html>")))
            {
                Assert.Null(await ApiClient.FetchStatus(server.Url, "account", "key"));
                Assert.Single(server.Requests);
            }
        }
    }
}
