/*
 * Turns the device flashlight on or off through the Camera2 manager, using the first camera the
 * system lists. Camera access exceptions are caught and ignored.
 */
using Android.Content;
using Android.Hardware.Camera2;
using GarmeNo.Droid.DependencyServices;
using GarmeNo.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(CameraControl))]
namespace GarmeNo.Droid.DependencyServices
{
    public class CameraControl : ICameraControl
    {

        public void setLightCamera(bool isOn)
        {
            try
            {
                CameraManager manager = MainActivity.GetMainActivity.GetSystemService(Context.CameraService) as CameraManager;
                string camId = null;
                if (manager == null)
                {
                    return;
                }
                // Takes the first id the system reports. An empty list throws an index exception
                // here, which the CameraAccessException handler does not catch.
                camId = manager.GetCameraIdList()[0];
                if (isOn)
                {
                    manager.SetTorchMode(camId, true);
                }
                else
                {
                    manager.SetTorchMode(camId, false);
                }
            }
            catch (CameraAccessException e)
            {
            }
        }
    }
}
