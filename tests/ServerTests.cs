/*
 * Exercises CatalogueServer against a one-book catalogue written to a temporary JSON file. Lookup
 * accepts an ISBN-10 or an ISBN-13, with or without separators, both through Find and through the
 * HTTP route /books/{isbn}. Offers come back grouped as buy, then rent, then sell, and each group
 * has its own price order.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Server;
using Xunit;

public class ServerTests
{
    const string Catalogue = @"[{ ""isbn10"": ""0-8044-2957-x"", ""isbn13"": ""978-0-8044-2957-3"", ""title"": ""T"",
        ""author"": ""A"", ""imageUrl"": ""https://images.example/t.jpg"", ""offers"": [
        { ""vendor"": ""s1"", ""kind"": ""sell"", ""price"": 2, ""url"": ""https://books.example/s1"" },
        { ""vendor"": ""r2"", ""kind"": ""rent"", ""price"": 9, ""url"": ""https://books.example/r2"" },
        { ""vendor"": ""b2"", ""kind"": ""buy"", ""price"": 30, ""url"": ""https://books.example/b2"" },
        { ""vendor"": ""s2"", ""kind"": ""sell"", ""price"": 7.5, ""url"": ""https://books.example/s2"" },
        { ""vendor"": ""r1"", ""kind"": ""rent"", ""price"": 4, ""url"": ""https://books.example/r1"" },
        { ""vendor"": ""b1"", ""kind"": ""buy"", ""price"": 12.5, ""url"": ""https://books.example/b1"" }]}]";

    static CatalogueServer NewServer()
    {
        var path = Path.GetTempFileName();
        File.WriteAllText(path, Catalogue);
        var server = new CatalogueServer(path);
        // The file is deleted as soon as the server is built, so the test expects the constructor
        // to have read the catalogue already.
        File.Delete(path);
        return server;
    }

    [Fact]
    public async Task ServesABookByIsbn13WithSeparatorsOverHttpAnd404ForUnknown()
    {
        // Binding to port 0 lets the OS pick a free port, which is then released for the server to
        // take.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        using var server = NewServer();
        server.Start(port);
        using var http = new HttpClient();
        var found = await http.GetAsync($"http://127.0.0.1:{port}/books/978-0-8044-2957-3");
        Assert.Equal(HttpStatusCode.OK, found.StatusCode);
        var json = JObject.Parse(await found.Content.ReadAsStringAsync());
        // The stored isbn13 comes back without its hyphens.
        Assert.Equal("9780804429573", (string)json["book"]["isbn13"]);
        Assert.Equal("T", (string)json["book"]["title"]);
        // b1 at 12.5 is the cheapest buy offer, so it leads the list.
        Assert.Equal(12.5m, (decimal)json["offers"][0]["price"]);
        Assert.Equal("buy", (string)json["offers"][0]["kind"]);
        Assert.Equal(6, json["offers"].Count());
        var unknown = await http.GetAsync($"http://127.0.0.1:{port}/books/9780306406157");
        Assert.Equal(HttpStatusCode.NotFound, unknown.StatusCode);
    }

    [Fact]
    public void FindsByIsbn10WithSeparatorsAndLowercaseXInTheCatalogue()
    {
        var server = NewServer();
        Assert.Equal("T", server.Find("0 8044 2957 X").Book.Title);
        Assert.Equal("T", server.Find("080442957x").Book.Title);
        // A last digit of 1 fails the check that 080442957X passes, and the next line has only
        // nine characters.
        Assert.Null(server.Find("0804429571"));
        Assert.Null(server.Find("0-8044-2957"));
        Assert.Null(server.Find(""));
    }

    [Fact]
    public void ListsBuyThenRentCheapestFirstThenSellHighestFirst()
    {
        var offers = NewServer().Find("9780804429573").Offers;
        // Buy offers ascend (12.5, 30), rent offers ascend (4, 9), and sell offers descend (7.5,
        // 2).
        Assert.Equal(new[] { "b1", "b2", "r1", "r2", "s2", "s1" }, offers.Select(o => o.Vendor));
    }
}
