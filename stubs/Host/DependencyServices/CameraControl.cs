// Stand-in for 002_GarmeNoDroid/src/DependencyServices/CameraControl.cs (the camera torch through
// Camera2): records the torch state and prints it.
using System;
using GarmeNo.Host.DependencyServices;
using GarmeNo.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(CameraControl))]
namespace GarmeNo.Host.DependencyServices
{
    public class CameraControl : ICameraControl
    {
        public static bool TorchOn { get; private set; }

        public void setLightCamera(bool isOn)
        {
            TorchOn = isOn;
            Console.WriteLine("TORCH: " + (isOn ? "on" : "off"));
        }
    }
}
