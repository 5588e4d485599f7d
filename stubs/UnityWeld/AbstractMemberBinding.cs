// Stand-in for UnityWeld's AbstractMemberBinding (UnityWeld.Binding): the base of binding components; plain, no binding engine.
using UnityEngine;
using UnityWeld.Binding.Internal;

namespace UnityWeld.Binding
{
    /// <summary>
    /// No owner and the unsplit name are passed here; UnityWeld splits the name and finds that view
    /// model among the parent objects.
    /// </summary>
    public abstract class AbstractMemberBinding : MonoBehaviour
    {
        public abstract void Connect();

        public abstract void Disconnect();

        protected PropertyEndPoint MakeViewModelEndPoint(string viewModelPropertyName, string adapterTypeName, AdapterOptions adapterOptions)
        {
            return new PropertyEndPoint(null, viewModelPropertyName, CreateAdapter(adapterTypeName), adapterOptions, "view-model", this);
        }

        protected static IAdapter CreateAdapter(string adapterTypeName)
        {
            // Always null in this stub; UnityWeld creates the named adapter when a name is given.
            return null;
        }
    }
}
