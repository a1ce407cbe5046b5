namespace BraleNia
{
    /// <summary>Builds a page, shows it and returns it; the storyboard calls these.</summary>
    internal interface IPageActivator
    {
        IFaqPage ActivateFaqPage();
        ITutorialPage ActivateTutorial();
        IHomePage ActivateHomePage();
        ISellResultPage ActivateSellResultsPage();
        IBuyResultPage ActivateBuyRentResultsPage();
        IContactPage ActivateContactPage();
        IEmailPage ActivateEmailPage();
        IBookshelfPage ActivateBookshelfPage();
        IVendorPage ActivateVendorPage();
    }
}
