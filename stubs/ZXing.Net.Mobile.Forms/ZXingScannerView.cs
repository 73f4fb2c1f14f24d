// Stand-in for ZXing.Net.Mobile.Forms (not served by NuGet here): the scanner view, with only the
// members the app calls. There is no camera here: the host hands the view a scanned code through
// Scan, which raises OnScanResult as the real view does when the camera reads a barcode.
using Xamarin.Forms;

namespace ZXing.Net.Mobile.Forms
{
    public delegate void ScanResultDelegate(ZXing.Result result);

    public class ZXingScannerView : View
    {
        public event ScanResultDelegate OnScanResult;

        public bool IsScanning { get; set; }

        public bool IsTorchOn { get; set; }

        // The camera stand-in: a code is read only while the view is scanning, as with the camera.
        public bool Scan(string text)
        {
            if (!IsScanning)
                return false;
            OnScanResult?.Invoke(new ZXing.Result(text, null, null, BarcodeFormat.EAN_13));
            return true;
        }
    }
}
