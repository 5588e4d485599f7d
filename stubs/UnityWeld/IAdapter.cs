// Stand-in for UnityWeld's IAdapter (UnityWeld.Binding): converts a bound value.
namespace UnityWeld.Binding
{
    public interface IAdapter
    {
        object Convert(object valueIn, AdapterOptions options);
    }
}
