// Stand-in for the QR code scanner component: there is no device camera, so a scan sees no frames and never finishes.
using UnityEngine;

public class QRCodeDecodeController : MonoBehaviour
{
    public delegate void QRScanFinished(string str);
    public event QRScanFinished onQRScanFinished;

    public void StartWork() { }
    public void StopWork() { }
    public void Reset() { }
}
