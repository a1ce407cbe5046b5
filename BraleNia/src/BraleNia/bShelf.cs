using System;
using System.Collections.Generic;

namespace BraleNia
{
    /// <summary>The bookshelf as bookshelf.json keeps it.</summary>
    public class bShelf
    {
        public List<bsBook> bsBook { get; set; } = new List<bsBook>();
    }

    /// <summary>A book as the API gives it and the bookshelf keeps it (with its best price and the date it was added).</summary>
    public class bsBook
    {
        public string imageUrl { get; set; }
        public string author { get; set; }
        public DateTime dateAdd { get; set; }
        public string isbn10 { get; set; }
        public string isbn13 { get; set; }
        public decimal? price { get; set; }
        public string title { get; set; }
    }
}
