using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace BraleNia
{
    /// <summary>One offer for a book: kind is "buy", "rent" or "sell".</summary>
    public class Offer
    {
        public string Vendor { get; set; }
        public string Kind { get; set; }
        public decimal Price { get; set; }
        public string Url { get; set; }
    }

    public class BookSearchResult
    {
        public bsBook Book { get; set; }
        public List<Offer> Offers { get; set; } = new List<Offer>();
    }

    /// <summary>The app's web API client; its base address is the setting BRALENIA_API_URL.</summary>
    internal class BraleNiaApiService
    {
        public const string BaseUrlVariable = "BRALENIA_API_URL";

        private readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };

        /// <summary>The book and its offers, or null for an unknown book; throws HttpRequestException when the server can't be reached.</summary>
        public async Task<BookSearchResult> GetBookAsync(string isbn, CancellationToken ct)
        {
            string baseUrl = Environment.GetEnvironmentVariable(BaseUrlVariable);
            if (string.IsNullOrWhiteSpace(baseUrl))
                throw new HttpRequestException(BaseUrlVariable + " is not set");

            try
            {
                using (HttpResponseMessage response = await _client.GetAsync($"{baseUrl.TrimEnd('/')}/books/{Uri.EscapeDataString(isbn)}", ct))
                {
                    if (response.StatusCode == HttpStatusCode.NotFound)
                        return null;
                    response.EnsureSuccessStatusCode();
                    string json = await response.Content.ReadAsStringAsync(ct);
                    return JsonConvert.DeserializeObject<BookSearchResult>(json);
                }
            }
            catch (TaskCanceledException e) when (!ct.IsCancellationRequested)
            {
                throw new HttpRequestException("The server did not answer in time", e);
            }
        }
    }
}
