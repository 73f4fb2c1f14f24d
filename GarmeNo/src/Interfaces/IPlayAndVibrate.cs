/*
 * Platform contract with one method, PlayBeepAndVibrate, taking and returning nothing.
 */
namespace GarmeNo.Interfaces
{
    public interface IPlayAndVibrate
    {
        void PlayBeepAndVibrate();
    }
}
