using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Widgets.Core;

namespace BraleNia
{
    internal interface IPage
    {
        RootWidget Root { get; }

        /// <summary>The count in the header's bookshelf bubble; null hides the bubble.</summary>
        string BookshelfBubbleText { get; set; }
    }

    /// <summary>What the user did on a page. Value is the ISBN for Scanned, Buy, Sell, Search and Remove.</summary>
    internal enum ChoiceKind
    {
        Back,
        Bookshelf,
        Next,
        Scanned,
        Buy,
        Sell,
        OpenSettings,
        Faq,
        Contact,
        CopyIsbn,
        ToggleShelf,
        Offer,
        Search,
        Remove,
        Email,
        Send,
    }

    internal sealed record PageChoice(ChoiceKind Kind, string Value = null, Offer Offer = null);

    /// <summary>A page that reports the user's choices. Every page gives Back (Root.CloseCallback) and Bookshelf (header button).</summary>
    internal interface IChoicePage : IPage
    {
        /// <summary>Completes with the next choice; choices made while nobody awaits are dropped.</summary>
        Task<PageChoice> NextChoiceAsync();
    }

    /// <summary>Gives Next once the last step's button is tapped.</summary>
    internal interface ITutorialPage : IChoicePage
    {
    }

    /// <summary>Gives Scanned, Buy and Sell (the typed text), OpenSettings, Faq, Contact.</summary>
    internal interface IHomePage : IChoicePage
    {
        /// <summary>True shows the camera scanner, false the "Open settings" button.</summary>
        bool CameraGranted { set; }

        /// <summary>A camera ISBN equal to this one is not reported until a frame without it.</summary>
        string IgnoredIsbn { set; }
    }

    /// <summary>Gives CopyIsbn, ToggleShelf and Offer.</summary>
    internal interface IResultPage : IChoicePage
    {
        void SetBook(bsBook book, IReadOnlyList<Offer> offers);

        bool Shelved { set; }
    }

    internal interface IBuyResultPage : IResultPage
    {
    }

    internal interface ISellResultPage : IResultPage
    {
    }

    internal interface IVendorPage : IChoicePage
    {
        string Url { set; }

        /// <summary>Asked before each navigation; false cancels it.</summary>
        Func<string, bool> CanNavigateTo { set; }
    }

    /// <summary>Gives Search and Remove with the book's ISBN-13.</summary>
    internal interface IBookshelfPage : IChoicePage
    {
        IReadOnlyList<bsBook> Books { set; }
    }

    internal interface IFaqPage : IChoicePage
    {
    }

    /// <summary>Gives Email.</summary>
    internal interface IContactPage : IChoicePage
    {
        string SupportEmail { set; }
    }

    /// <summary>Gives Send.</summary>
    internal interface IEmailPage : IChoicePage
    {
        string Subject { get; }

        string Message { get; }
    }
}
