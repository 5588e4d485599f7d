/*
 * A property-change source whose change notice any caller can raise by name.
 */
using System.ComponentModel;

namespace FullMetalMonsters.UI
{
    public interface IViewModel : INotifyPropertyChanged
    {
        void OnPropertyChanged(string propertyName = null);
    }
}
