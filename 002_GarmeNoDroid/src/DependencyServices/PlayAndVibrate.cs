using Android.App;
using Android.Media;
using Android.OS;
using GarmeNo.Droid.DependencyServices;
using GarmeNo.Interfaces;
using static Android.Media.ToneGenerator;

[assembly: Xamarin.Forms.Dependency(typeof(PlayAndVibrate))]
namespace GarmeNo.Droid.DependencyServices
{
    public class PlayAndVibrate : IPlayAndVibrate
    {
        public void PlayBeepAndVibrate()
        {
            Vibrator vibrator = (Vibrator)Android.App.Application.Context.GetSystemService(Android.App.Application.VibratorService);
            // Vibrates once for 150 ms. VibrationEffect needs API 26 or later.
            vibrator.Vibrate(VibrationEffect.CreateOneShot(150, VibrationEffect.DefaultAmplitude));
            // Plays through the music stream at volume 200 on the ToneGenerator scale of 0 to 100.
            // A new generator is made on every call and is never released.
            ToneGenerator toneG = new ToneGenerator(Stream.Music, 200);
            toneG.StartTone(Tone.PropBeep);
        }
    }
}
