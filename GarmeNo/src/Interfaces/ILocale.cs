/*
 * Platform contract that sets the app culture and converts dates by culture name.
 */
using System;

namespace GarmeNo.Interfaces
{
    public interface ILocale
    {
        void SetApplicationCulture(string cultureName);
        DateTime ConvertIntoCultureDate(DateTime date, string cultureName);
    }
}
