// Stand-in for Unity IAP's StandardPurchasingModule (UnityEngine.Purchasing): the platform store module; plain.
namespace UnityEngine.Purchasing
{
    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }
}
