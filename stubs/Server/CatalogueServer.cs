/* Stands in for the app's book-price web API: serves GET /books/{isbn} on loopback from a
   catalogue JSON file, finding a book by ISBN-13 or ISBN-10 (separators ignored) and listing
   its offers buy, then rent (cheapest first), then sell (highest price first). */
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Server
{
    /// <summary>
    /// Find normalizes the requested ISBN and each catalogue ISBN before comparing, then pairs a
    /// new Book holding bare ISBNs with the sorted offers, with offers of unknown kinds placed
    /// last. Handle serializes that pair as camelCase JSON. It answers 404 for other paths or
    /// unknown books, even on non-GET requests, 405 for non-GET requests to a known book, and 500
    /// on exceptions, always closing the response. Start accepts requests on a background task and
    /// handles each on its own task.
    /// </summary>
    public class Offer
    {
        public string Vendor { get; set; } = "";
        public string Kind { get; set; } = "";
        public decimal Price { get; set; }
        public string Url { get; set; } = "";
    }

    public class Book
    {
        public string Isbn10 { get; set; } = "";
        public string Isbn13 { get; set; } = "";
        public string Title { get; set; } = "";
        public string Author { get; set; } = "";
        public string ImageUrl { get; set; } = "";
    }

    public class CatalogueEntry : Book
    {
        public List<Offer> Offers { get; set; } = new List<Offer>();
    }

    public class BookPrices
    {
        public Book Book { get; set; } = new Book();
        public List<Offer> Offers { get; set; } = new List<Offer>();
    }

    public class CatalogueServer : IDisposable
    {
        static readonly string[] KindOrder = { "buy", "rent", "sell" };
        static readonly JsonSerializerSettings Json = new JsonSerializerSettings
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver(),
        };

        readonly List<CatalogueEntry> catalogue;
        HttpListener? listener;

        public CatalogueServer(string cataloguePath)
        {
            catalogue = JsonConvert.DeserializeObject<List<CatalogueEntry>>(File.ReadAllText(cataloguePath))
                ?? new List<CatalogueEntry>();
        }

        /// <summary>Keeps only digits and X, upper-cased: "0-8044-2957-x" -> "080442957X".</summary>
        public static string Normalize(string? isbn)
        {
            return new string((isbn ?? "").Where(c => char.IsAsciiDigit(c) || c == 'X' || c == 'x')
                .Select(char.ToUpperInvariant).ToArray());
        }

        /// <summary>The book with this ISBN-13 or ISBN-10 (ISBNs given bare) and its ordered offers, or null.</summary>
        public BookPrices? Find(string isbn)
        {
            var key = Normalize(isbn);
            var entry = key.Length == 0 ? null
                : catalogue.FirstOrDefault(b => Normalize(b.Isbn13) == key || Normalize(b.Isbn10) == key);
            if (entry == null)
            {
                return null;
            }
            var offers = entry.Offers
                .OrderBy(o => KindRank(o.Kind))
                .ThenBy(o => IsSell(o.Kind) ? -o.Price : o.Price)
                .ToList();
            var book = new Book
            {
                Isbn10 = Normalize(entry.Isbn10), Isbn13 = Normalize(entry.Isbn13), Title = entry.Title,
                Author = entry.Author, ImageUrl = entry.ImageUrl,
            };
            return new BookPrices { Book = book, Offers = offers };
        }

        static bool IsSell(string kind) => string.Equals(kind, "sell", StringComparison.OrdinalIgnoreCase);

        static int KindRank(string kind)
        {
            var i = Array.FindIndex(KindOrder, k => string.Equals(k, kind, StringComparison.OrdinalIgnoreCase));
            return i < 0 ? KindOrder.Length : i;
        }

        public void Start(int port)
        {
            listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            var running = listener;
            Task.Run(async () =>
            {
                while (running.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = await running.GetContextAsync();
                    }
                    catch (Exception)
                    {
                        if (!running.IsListening)
                        {
                            return;
                        }
                        continue;
                    }
                    _ = Task.Run(() => Handle(context));
                }
            });
        }

        void Handle(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                var path = context.Request.Url?.AbsolutePath ?? "";
                var found = (path.StartsWith("/books/") && path.IndexOf('/', 7) < 0)
                    ? Find(Uri.UnescapeDataString(path.Substring(7))) : null;
                if (found == null || context.Request.HttpMethod != "GET")
                {
                    response.StatusCode = found == null ? 404 : 405;
                    return;
                }
                var body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(found, Json));
                response.StatusCode = 200;
                response.ContentType = "application/json; charset=utf-8";
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
            }
            catch (Exception)
            {
                response.StatusCode = 500;
            }
            finally
            {
                response.Close();
            }
        }

        public void Stop()
        {
            listener?.Close();
            listener = null;
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
