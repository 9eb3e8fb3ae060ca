
/*
 * Plain holder of a width value, with no change notification.
 */
namespace Sollanix.ModBIM.MEPModel.AppAddin.ViewModel.ViewModelItem
{
    public class DefaultWidthViewModelItem
    {
        public double Width { get; set; }

    }
}
