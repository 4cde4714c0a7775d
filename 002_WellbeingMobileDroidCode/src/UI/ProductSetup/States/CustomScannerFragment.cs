/*
 * Extends the ZXing scanner fragment so that scanning starts as soon as its view is created. It
 * looks only for CODE_128 barcodes and passes each decoded result to a handler the host sets. The
 * handler field is read at the moment of each result, so it must be assigned before the first scan
 * arrives.
 */
using System;
using Android.Content.PM;
using WellbeingMobile.Droid.Code.UI.CampaignRegistration.Barcode;
using WellbeingMobile.Droid.Code.UI.ProductSetup.States;
using ZXing;
using ZXing.Mobile;
using System.Linq;

namespace WellbeingMobile.Droid.Code.UI.ProductSetup.States
{
    public class CustomScannerFragment : ZXingScannerFragment
    {
        private Action<Result> _scanResultHandler;

        /// <summary>
        /// Write-only; the lambda passed to StartScanning reads the field on each result, so the
        /// current handler is the one called.
        /// </summary>
        public Action<Result> ScanResultHandler
        {
            set { _scanResultHandler = value; }
        }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater layoutInflater, Android.Views.ViewGroup viewGroup, Android.OS.Bundle bundle)
        {
            Android.Views.View view = base.OnCreateView(layoutInflater, viewGroup, bundle);

            var options = new MobileBarcodeScanningOptions
            {
                AutoRotate = true,
                TryHarder = true,
                DisableAutofocus = false,
                UseNativeScanning = true,
                PossibleFormats = new System.Collections.Generic.List<BarcodeFormat> { BarcodeFormat.CODE_128 },
                DelayBetweenAnalyzingFrames = 5,
                DelayBetweenContinuousScans = 5,
                CameraResolutionSelector = availableResolutions =>
                {
                    // An empty list returns null here instead of reaching Max, which throws on an
                    // empty sequence.
                    if (!availableResolutions.Any())
                    {
                        return null;
                    }
                    // Takes the widest resolution, then the tallest among those; for example
                    // 1920x1080, 1920x1440 and 1280x720 yield 1920x1440.
                    var maxWidth = availableResolutions.Max(r => r.Width);
                    var widest = availableResolutions.Where(r => r.Width == maxWidth).ToList();
                    var maxHeight = widest.Max(r => r.Height);
                    return widest.First(r => r.Height == maxHeight);
                }
            };

            // Started from OnCreateView, after the base view exists, so the camera begins as soon
            // as the fragment is shown.
            base.StartScanning(result => _scanResultHandler(result), options);

            return view;
        }
    }
}
