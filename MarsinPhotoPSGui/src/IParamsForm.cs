using Mars.inPhoto.PSShared;

namespace Mars.inPhoto.PS.Gui
{
    /// <summary>
    /// A window that shows and changes a camera's settings.
    /// </summary>
    public interface IParamsForm
    {
        void SetCamera(AbstractCamera camera);
        void SetLocked(bool locked);
    }
}
