using System.Net.Http;
using System.Threading.Tasks;

namespace Syrilix.Http
{
    public static class HttpClientExtensions
    {
        /// <summary>
        /// Gets the address and returns the body as text; an answer other than success throws an
        /// <see cref="HttpException"/>.
        /// </summary>
        public static async Task<string> ReadContent(this HttpClient client, string url)
        {
            var response = await client.GetAsync(url);
            if (!response.IsSuccessStatusCode)
            {
                throw new HttpException(response);
            }

            return await response.Content.ReadAsStringAsync();
        }
    }
}
