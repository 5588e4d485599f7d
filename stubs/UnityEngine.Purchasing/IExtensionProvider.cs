// Stand-in for Unity IAP's IExtensionProvider (UnityEngine.Purchasing): the store's extensions; the code uses none.
namespace UnityEngine.Purchasing
{
    public interface IExtensionProvider
    {
    }
}
