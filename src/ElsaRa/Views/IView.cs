/*
 * Lets each view expose its ViewModelBase-derived view model.
 */
using ElsaRa.ViewModels;

namespace ElsaRa.Views
{
    public interface IView
    {
        ViewModelBase ViewModel
        {
            get;
        }
    }
}
