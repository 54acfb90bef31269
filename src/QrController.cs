/*
 * Relays QR codes found by the qrCam on this object to the MainScreen on the main camera;
 * foundQrCode logs each message and passes it to QrCodeRecognized.
 */
using UnityEngine;

public class QrController : MonoBehaviour {
	
	private qrCam qr_finder;
	
	private MainScreen ui_controller;
	
	private InvestmentInfoScreen invest_window;
	
	private bool is_running=true;
	
	// Use this for initialization
	void Start () {
		
		qr_finder=GetComponent<qrCam>();
		
		qr_finder.QrCodeFound+=foundQrCode;
	
		ui_controller=Camera.mainCamera.GetComponent<MainScreen>();
		
	}
	
	void foundQrCode(string message)
	{
		Debug.Log("Found qrcode: "+message);
		ui_controller.QrCodeRecognized(message);
	}
	
	// Update is called once per frame
	void Update () {

		
	}
	void OnGUI()
	{
		
	}
}
