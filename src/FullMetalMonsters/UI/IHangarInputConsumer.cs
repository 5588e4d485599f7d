namespace FullMetalMonsters.UI
{
    /// <summary>
    /// Takes the hangar view's rotate and zoom input.
    /// </summary>
    public interface IHangarInputConsumer
    {
        void Inject(IZoomInput zoom, IJoystick2Axis rotation);
    }
}
