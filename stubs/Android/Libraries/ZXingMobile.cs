// Stands in for ZXing.Net.Mobile's scanner fragment and options; the camera is replaced by StandInCamera, which yields what the host is told to scan.
using System;
using System.Collections.Generic;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace ZXing.Mobile
{
    public class CameraResolution
    {
        public int Width { get; set; }

        public int Height { get; set; }
    }

    public delegate CameraResolution CameraResolutionSelectorDelegate(List<CameraResolution> availableResolutions);

    public class MobileBarcodeScanningOptions
    {
        public bool? AutoRotate { get; set; }

        public bool? TryHarder { get; set; }

        public bool DisableAutofocus { get; set; }

        public bool UseNativeScanning { get; set; }

        public List<BarcodeFormat> PossibleFormats { get; set; } = new List<BarcodeFormat>();

        public int DelayBetweenAnalyzingFrames { get; set; } = 150;

        public int DelayBetweenContinuousScans { get; set; } = 1000;

        public CameraResolutionSelectorDelegate CameraResolutionSelector { get; set; }
    }

    /// <summary>
    /// Stand-in for the camera: the host's "scan TEXT" calls Present(TEXT). A code is read once, as a
    /// CODE_128 barcode, by the scanner that is analysing (at once if one is, else when one starts or resumes).
    /// </summary>
    public static class StandInCamera
    {
        static readonly Queue<string> _codes = new Queue<string>();
        static ZXingScannerFragment _analysing;

        /// <summary>The resolutions this camera offers to a CameraResolutionSelector.</summary>
        internal static List<CameraResolution> Resolutions => new List<CameraResolution>
        {
            new CameraResolution { Width = 1280, Height = 720 }, new CameraResolution { Width = 1920, Height = 1080 }
        };

        public static void Present(string text)
        {
            _codes.Enqueue(text);
            Deliver();
        }

        internal static void Analyse(ZXingScannerFragment scanner)
        {
            _analysing = scanner;
            Deliver();
        }

        internal static void StopAnalysing(ZXingScannerFragment scanner)
        {
            if (_analysing == scanner) _analysing = null;
        }

        static void Deliver()
        {
            if (_analysing == null || _codes.Count == 0) return;
            var scanner = _analysing;
            var text = _codes.Dequeue();
            new Handler(Looper.MainLooper).Post(() => scanner.Read(text));
        }
    }

    public class ZXingScannerFragment : AndroidX.Fragment.App.Fragment
    {
        Action<Result> _handler;
        bool _scanning, _paused;

        public bool UseCustomOverlayView { get; set; }

        public bool IsTorchOn { get; private set; }

        /// <summary>
        /// Returns an empty layout with no camera preview and no overlay, while ZXing.Net.Mobile's
        /// fragment builds a live camera preview there.
        /// </summary>
        public override View OnCreateView(LayoutInflater layoutInflater, ViewGroup viewGroup, Bundle bundle) => new FrameLayout(Context);

        public override void OnDestroyView()
        {
            StopScanning();
            base.OnDestroyView();
        }

        public void StartScanning(Action<Result> scanResultHandler, MobileBarcodeScanningOptions options = null)
        {
            _handler = scanResultHandler;
            _scanning = true;
            _paused = false;
            // The resolution the selector returns is ignored here, while ZXing.Net.Mobile opens
            // the camera at that resolution.
            options?.CameraResolutionSelector?.Invoke(StandInCamera.Resolutions);
            StandInCamera.Analyse(this);
        }

        public void StopScanning()
        {
            _scanning = false;
            IsTorchOn = false;
            StandInCamera.StopAnalysing(this);
        }

        public void PauseAnalysis()
        {
            _paused = true;
            StandInCamera.StopAnalysing(this);
        }

        public void ResumeAnalysis()
        {
            _paused = false;
            if (_scanning) StandInCamera.Analyse(this);
        }

        public void ToggleTorch() => IsTorchOn = _scanning && !IsTorchOn;

        internal void Read(string text)
        {
            if (!_scanning || _paused)
            {
                StandInCamera.Present(text);
                return;
            }
            _handler?.Invoke(new Result(text, System.Text.Encoding.ASCII.GetBytes(text), new ResultPoint[0], BarcodeFormat.CODE_128));
        }
    }
}
