/*
 * Holds one MainViewModel; App stores the locator as the "Locator" resource.
 */
namespace BrileDex.ViewModel
{
    public class ViewModelLocator
    {
        public MainViewModel Main { get; } = new MainViewModel();
    }
}
