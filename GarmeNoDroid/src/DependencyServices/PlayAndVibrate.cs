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
        ToneGenerator toneG;

        public void PlayBeepAndVibrate()
        {
            Vibrator vibrator = (Vibrator)Android.App.Application.Context.GetSystemService(Android.App.Application.VibratorService);
            // Vibrates once for 150 ms. VibrationEffect needs API 26 or later.
            vibrator.Vibrate(VibrationEffect.CreateOneShot(150, VibrationEffect.DefaultAmplitude));
            // Plays through the music stream at volume 100, the top of the ToneGenerator scale.
            // One generator serves every beep.
            toneG = toneG ?? new ToneGenerator(Stream.Music, 100);
            toneG.StartTone(Tone.PropBeep);
        }
    }
}
