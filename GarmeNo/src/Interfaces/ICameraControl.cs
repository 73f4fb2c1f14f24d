/*
 * Platform contract with one member, setLightCamera, taking a bool named isOn.
 */
namespace GarmeNo.Interfaces
{
    public interface ICameraControl
    {
        void setLightCamera(bool isOn);
    }
}
