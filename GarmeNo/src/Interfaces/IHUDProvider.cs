/*
 * Contract a platform implements for progress, success, error and toast messages; only
 * DisplayToast returns an IDisposable, and its type defaults to Blank.
 */
using System;

namespace GarmeNo.Interfaces
{
    /// <summary>
    /// The platform's progress overlay and toasts.
    /// </summary>
    public interface IHUDProvider
    {
        void DisplayProgress(string message);
        IDisposable DisplayToast(string Message, HUDStatusType? type = HUDStatusType.Blank, TimeSpan? Duration = null);
        void DisplaySuccess(string message);
        void DisplayError(string message);
        void Dismiss();
    }
}
