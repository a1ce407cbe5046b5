/* Stands in for the app's book-price web API: the command line.
   dotnet run --project stubs/Server -- [port] [catalogue.json]
   Port defaults to 5080, the catalogue to catalogue.json beside the program. */
namespace Server
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 5080;
            var path = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "catalogue.json");
            var server = new CatalogueServer(path);
            server.Start(port);
            Console.WriteLine($"Book-price stub listening on http://127.0.0.1:{port}/ (catalogue {path})");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
