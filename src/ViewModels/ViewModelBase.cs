/*
 * Base class for view models: derived setters call OnPropertyChanged, which raises PropertyChanged
 * with the calling member's name.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace USTToolPro.ViewModels
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // The null-conditional call skips raising when nothing subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
