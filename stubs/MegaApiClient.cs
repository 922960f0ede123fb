// Stand-in for the CG.Web.MegaApiClient package, which is not served here, and for its cloud
// service, which can't be reached. It holds only the members that MegaDownloader calls and
// fetches the file that an http, https or file link names.
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

namespace CG.Web.MegaApiClient
{
    public class MegaApiClient
    {
        // There is no account or session to open or close.
        public void LoginAnonymous() { }

        public void Logout() { }

        // The node is the file that the link names.
        public Uri GetNodeFromLink(Uri uri) => uri;

        public async Task DownloadFileAsync(Uri node, string outputFile, IProgress<double> progress)
        {
            using (WebResponse response = await WebRequest.Create(node).GetResponseAsync())
            using (Stream source = response.GetResponseStream())
            using (FileStream target = new FileStream(outputFile, FileMode.Create, FileAccess.Write))
            {
                progress.Report(0);
                byte[] buffer = new byte[8192];
                long done = 0;
                int count;
                while ((count = await source.ReadAsync(buffer, 0, buffer.Length)) > 0)
                {
                    await target.WriteAsync(buffer, 0, count);
                    done += count;
                    if (response.ContentLength > 0)
                        progress.Report(done * 100.0 / response.ContentLength);
                }
            }
            progress.Report(100);
        }
    }
}
