// Stand-in for UnityWeld's Template (UnityWeld.Binding): the view of one item of a bound collection; plain, holds its view model.
using UnityEngine;

namespace UnityWeld.Binding
{
    public class Template : MonoBehaviour
    {
        private object _viewModel;

        public object GetViewModel()
        {
            return _viewModel;
        }

        public void InitChildBindings(object viewModel)
        {
            _viewModel = viewModel;
        }
    }
}
