/*
 * Declares DismissSharedDelegate, a delegate type taking no arguments and returning nothing.
 */
namespace GarmeNo.Interfaces
{
    public delegate void DismissSharedDelegate();
}
