using System;
using System.Runtime.InteropServices;
using System.Threading;
using com.google.zxing;
using com.google.zxing.qrcode;
using UnityEngine;
using Debug = UnityEngine.Debug;



public class qrCam : MonoBehaviour
{
	#region Members
	//Camera

	private WebCamTexture camTexture;
	
	private Thread qrThread;

	private Color32[] pixels;

	//sbyte can be interpretated as signed byte.
	//In memory, a sbyte variable can be represented as an arrangement of 8 bits.
	//The most important bit is the sign, and the rest indicates the value of the available bits.
	//[-128, ..., -1, 0, 1, ..., 127]
	private sbyte[] luminance;

	private int W;
	private int H;
	private int WxH;

	private int x, y, z; // Pixel coordinates and the luminance index.

	//Image is the buffer we use to update the plane GameObject

	private Texture2D tex;
	// Plane to show one far on Z axis.
	public GameObject display_plane;
	
	//Flags
	private bool qr_decode_working;
	
	private string decoded_text = string.Empty;
	// decoded_text is replaced under the lock, so the lock is taken on this object instead.
	private readonly object decoded_text_lock = new object();
	#endregion

	#region Methods
	
	public delegate void QrCodeFoundEventHandler(string message);

	public event QrCodeFoundEventHandler QrCodeFound;

	protected virtual void OnQrCodeFound(string message)
	{
		if (QrCodeFound != null)
		{
			QrCodeFound(message);
		}
	}

	public void cam_start()
	{
		qr_decode_working = true;
		clearDecodedText();
		Debug.Log("Start");
	}

	public void cam_stop()
	{
		qr_decode_working = false;
		Debug.Log("Stop");
	}
	void OnEnable()
	{
		//Everytime the GameObject gets activated, we resume the Threads and enable the Camera again.
		if(camTexture != null)
		{
			camTexture.Play();
		
			W = camTexture.width;
			H = camTexture.height;
			WxH = W*H;
			tex = new Texture2D(W, H);
			if(display_plane != null) display_plane.renderer.material.mainTexture = tex;
		}
		

		//Threads have also to be actualized; although it is redundant wether the thread or the camera
		qr_decode_working = true;
		clearDecodedText();
		Debug.Log("enabled");
	}

	void OnDisable()
	{
		if(camTexture != null)
		{
			camTexture.Pause();
		}
		qr_decode_working = false;
		Debug.Log("disabled");
	}

	void OnDestroy()
	{
		if(qrThread != null)
			qrThread.Abort();
		if(camTexture != null)
			camTexture.Stop();
		Debug.Log("destroyed");
	}
	void Start()
	{ //get default camera
		camTexture = new WebCamTexture ();
		camTexture.requestedFPS = 20;
		camTexture.requestedWidth = 320;
		camTexture.requestedHeight = 480;
		OnEnable ();
		display_plane.renderer.material.mainTexture = camTexture;
		qrThread = new Thread(DecodeQR);
		qrThread.Start();
		
		qr_decode_working = true;
		clearDecodedText();			
		cam_stop();
	}
	
	void Update()
	{
		pixels = camTexture.GetPixels32 ();
		// The camera reports a placeholder size until its first frame comes, so the size is taken
		// again whenever it is not the one in use.
		if (W != camTexture.width || H != camTexture.height)
		{
			W = camTexture.width;
			H = camTexture.height;
			WxH = W*H;
		}
		if (qr_decode_working) 
		{
			//Leemos el texto decodificado
			lock (decoded_text_lock)
			{
				//Si hay texto decodificado
				if (decoded_text != string.Empty) 
				{
					Debug.Log("decoded");
					OnQrCodeFound(decoded_text);
				}  
			}
		}
	}
	
	private void DecodeQR()
	{
		while (true) 
		{
			if(qrThread.ThreadState == ThreadState.AbortRequested)
				return;
			//Si está activado el servicio
			if (qr_decode_working == true) 
			{
				try
				{
					//Creamos el array de LUMEN o componente de luz de los píxeles.
					luminance = new sbyte[WxH];
					
					//Iteramos sobre cada componente y píxel
					for(z = 0, y = H - 1; y >= 0; y--)
					{
						for(x = 0; x < W; x++)
						{
							luminance[z++] = (sbyte) ((pixels[y*W + x].r + pixels[y*W + x].g + pixels[y*W + x].b) / 3);
						}
					}
					Debug.Log("decoding");
					//Lock del decoded text, se están accediendo a los datos de decodificación
					//de forma compartida y se requiere este lock en cada sección que se accede.
					lock (decoded_text_lock)
					{
						decoded_text = new QRCodeReader().decode(luminance, W, H).Text;
					}
				}
				catch
				{
					//Aquí se hace un catch de las excepciones, como el Type Cast
					//Continue hace que se repita de nuevo el bucle.
					continue;
				}	
			}
		}

	}

	private void clearDecodedText()
	{
		// Lock decoded_text_lock before changing decoded_text,
		// DecodeQR thread can try to read it at the same time.
		lock (decoded_text_lock)
		{
			decoded_text = string.Empty;
		}
	}

	void OnGUI()
	{
	}
	#endregion
}
