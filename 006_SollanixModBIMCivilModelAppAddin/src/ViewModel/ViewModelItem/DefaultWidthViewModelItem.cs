/*
 * Holds a single width value that starts at zero.
 */
namespace Sollanix.ModBIM.CivilModel.AppAddin.ViewModel.ViewModelItem
{
    public class DefaultWidthViewModelItem
    {
        public double Width { get; set; } = 0;
    }
}
