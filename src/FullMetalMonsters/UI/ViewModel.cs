/*
 * Provides change notification for plain view-model classes, and extension methods that set
 * properties or re-announce bound properties through reflection.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using FullMetalMonsters.Meta.Shared;
using JetBrains.Annotations;
using UnityWeld.Binding;

namespace FullMetalMonsters.UI
{
    public abstract class ViewModel : IViewModel
    {
        public event PropertyChangedEventHandler PropertyChanged;
        [NotifyPropertyChangedInvocator]
        public void OnPropertyChanged(string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public static class ViewModelExtension
    {
        /// <summary>
        /// Looks up the property by name and raises a notification only when it actually changes. A
        /// null current value always counts as a change, so the setter and notification run.
        /// </summary>
        public static void SetProperty<T>(this IViewModel viewModel, string propertyName, T value)
        {
            var prop = viewModel.GetType().GetProperty(propertyName);
            var currentValue = prop.GetValue(viewModel, null);
            if (currentValue != null && currentValue.Equals(value))
            {
                return;
            }

            prop.SetValue(viewModel, value, null);
            viewModel.OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// The default exclusion list holds only an empty name, so no real property is skipped.
        /// </summary>
        private static readonly string[] _except = {string.Empty};


        public static void AllProperiesChange<T>(this T obj) where T : IViewModel
        {
            AllProperiesChange(obj, _except);
        }

        /// <summary>
        /// Raises PropertyChanged for each public property declared with [Binding], except
        /// ObservableList properties and names listed in except; inherited attributes are not
        /// considered.
        /// </summary>
        public static void AllProperiesChange<T>(this T obj, string[] except) where T : IViewModel
        {
            var properties = obj.GetType().GetProperties().Where(info =>
                info.GetCustomAttribute<BindingAttribute>(false) != null
                && (!info.PropertyType.IsGenericType ||
                    info.PropertyType.GetGenericTypeDefinition() != typeof(ObservableList<>))
                && !except.Contains(info.Name));
            foreach (var info in properties)
            {
                obj.OnPropertyChanged(info.Name);
            }
        }
    }
}
