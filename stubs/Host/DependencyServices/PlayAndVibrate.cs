// Stand-in for GarmeNoDroid/src/DependencyServices/PlayAndVibrate.cs (a beep and a 150 ms
// vibration): prints BEEP.
using System;
using GarmeNo.Host.DependencyServices;
using GarmeNo.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(PlayAndVibrate))]
namespace GarmeNo.Host.DependencyServices
{
    public class PlayAndVibrate : IPlayAndVibrate
    {
        public void PlayBeepAndVibrate() => Console.WriteLine("BEEP");
    }
}
