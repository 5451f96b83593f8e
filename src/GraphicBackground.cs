using System.Collections;
using UnityEngine;

/// <summary>
/// Image plane placed in front of the main camera, scaled to the uploaded picture's aspect; one
/// live instance is exposed through Get.
/// </summary>
public class GraphicBackground : MonoBehaviour 
{
	public bool transparentBackground;		//czy tlo przezroczyste
	/// <summary>
	/// Only read in the editor, where the file is loaded from the data path instead of through the
	/// page's upload call.
	/// </summary>
	[Tooltip("Editor Only!")]
	public string backgroundURL = string.Empty;			//sciezka do tla
	public float defaultScaling = 40f;		//skalowanie domyślne

	//statyczna instancja klasy
	private static GraphicBackground instance = null;
	//domyslny aspect
	private Vector3 backgroundAspect = Vector3.one;
	//skalowanie
	private float backgroundScaling = 1f;
	//tekstura tla
	private Texture2D backgroundTex;
	//material tla
	private Material backgroundMat;
	//czy pokaz tlo
	private bool showBackground;
	//renderka tla
	private Renderer backgroundRend;
	//kamera glowna
	private Transform mainCamera;

	//guziki do skalowania tla
	public Texture2D moveUp;
	public Texture2D moveDown;
	public Texture2D moveRight;
	public Texture2D moveLeft;
	public Texture2D scaleUp;
	public Texture2D scaleDown;

	/*Metody*/

	//zwraca instancje
	public static GraphicBackground Get {

		get {				

			// Null before Awake and after this object is destroyed.
			return instance;

		}

	}

	//get skalowania
	public float Scaling {

		get {

			return backgroundScaling;

		}

		set {

			backgroundScaling = value;
			
		}

	}

	//inicjalizuj zmienne i referencje
	void Awake()  {				
	
		//ustaw instancje
		instance = this;	
		
	}

	//kiedy zniszczono
	void OnDestroy() 
	{			

		//wyzeruj instancje
		if (instance == this)
		{
			instance = null;
		}
		//reset obrazu
		ResetBackground();
		
	}

	/// <summary>
	/// ResetBackground needs backgroundMat, so the material must be fetched first; mainCamera is
	/// only set after, so ReloadBackground cannot run before Start.
	/// </summary>
	void Start() 
	{
		//renderka
		backgroundRend = GetComponent<Renderer>();
		//mat z renderki
		backgroundMat = backgroundRend.sharedMaterial;
		//resetuj tlo
		ResetBackground();
		//kamera glowna
		mainCamera = MainCameraBehaviour.Get.transform;
	}

	/*Obrazek tla*/

	//dodaj tlo
	public void UploadBackground()	
	{
		//jesli nie editor
		if(!Application.isEditor)	
		{
			//input
			Application.ExternalCall("UploadImage", this.gameObject.name);
			//jesli pelny ekran
			if(Screen.fullScreen)
			{
				//wyłącz fs
				MainControllerBehaviour.Get.ApplyFullScreen(false);
			}
		} 
		//editor
		else						
		{
			// In the editor the image loads at once; in a build, loading waits until the page
			// calls OnImageUploaded with the file name.
			StartCoroutine(OnImageUploaded(backgroundURL));
		}
	}

	//pobierz teksture z przeslanego pliku
	public IEnumerator OnImageUploaded(string name) 
	{	
		WWW stream;

		//jesli nie editor
		if(!Application.isEditor) 
		{
			//stream
			stream = new WWW(Application.dataPath+"/"+name);	
		} 
		//jesli editor
		else 
		{
			//stream
			stream = new WWW("file://"+Application.dataPath+"/"+name);	
		}

		//czekaj
		yield return stream;									

		//reset poprzedniego
		if(backgroundTex != null)							
		{
			// The old texture is destroyed before the new one is assigned so repeated uploads do
			// not leak textures.
			ResetBackground();									
		}

		//przypisz texture
		backgroundTex = stream.texture;						

		//ustaw tlo
		ApplyBackground();									

		//info
		Debug.Log("Background texture downloaded!");		
	}

	//zastosuj tlo
	void ApplyBackground() 
	{
		//proporcje
		float widthHeightRatio = (float)backgroundTex.width/(float)backgroundTex.height;
		
		//jesli szerokosc wieksza rowna wysokosci
		if(widthHeightRatio >= 1f)								
		{
			//aspect jako szerokosc
			backgroundAspect = new Vector3(widthHeightRatio, 1f, 1f);
			//skalowanie
			backgroundScaling = defaultScaling/widthHeightRatio;
		}
		else													
		{
			//aspect jako wysokosc
			backgroundAspect = new Vector3(1f, 1f/widthHeightRatio, 1f);
			//skalowanie
			backgroundScaling = defaultScaling*widthHeightRatio;
		}

		//przeskaluj
		transform.localScale = backgroundAspect*backgroundScaling;
		//materiał
		backgroundMat.SetTexture("_MainTex", backgroundTex);

		//przezroczysty alpha
		float alpha = transparentBackground? 0.5f : 1f;
		//zastosuj alpha
		backgroundMat.color = new Color(1f, 1f, 1f, alpha);
		//odswież
		ReloadBackground();
		//pokaz tlo
		ShowBackground(true);
	}

	//pokaż tlo
	public void ShowBackground(bool show) 
	{
		//pokaz ale brak tła
		if(show && backgroundTex == null)	
		{
			// Asking to show with no texture falls back to hiding, so the renderer never shows an
			// empty material.
			ShowBackground(false);

			return;
		}

		//pokaz
		showBackground = show;				
		//włącz renderke tła
		backgroundRend.enabled = show;		
		
	}

	//resetuj tlo
	public void ResetBackground() 
	{
		//ukryj tlo
		ShowBackground(false);			
		//zniszcz tlo
		DestroyImmediate(backgroundTex);	
		//brak tła
		backgroundTex = null;			
		//rozmiar
		transform.localScale = Vector3.one;	
		//skalowanie
		backgroundScaling = 1;			
		//ustaw w material nic
		backgroundMat.SetTexture("_MainTex", null);	
	}

	//czy tlo gotowe
	public bool IsBackgroundReady() 
	{
		// True from a finished upload until the next reset or destroy.
		return backgroundTex != null;
	}

	//czy graficzne tlo widoczne
	public bool IsBackgroundVisible() 
	{
		return showBackground;
	}

	//zwrotna skala tla
	public Vector2 GetBackgroundScale() 
	{
		return new Vector2(transform.localScale.x, transform.localScale.y);
	}

	/*Operacje na obrazie*/

	//ustaw skalowanie x
	public void SetBackgroundScaleX(float x) 
	{
		//zapamietaj
		backgroundScaling = x/backgroundAspect.x;
		//ustaw w tle
		transform.localScale = backgroundAspect*backgroundScaling;
	}

	//ustaw skalowanie y
	public void SetBackgroundScaleY(float y) 
	{
		//zapamietaj
		backgroundScaling = y/backgroundAspect.y;
		//ustaw w tle
		transform.localScale = backgroundAspect*backgroundScaling;
	}

	//ustaw tlo przed kamera
	public void ReloadBackground() 
	{
		//ustaw pozycje przed kamera
		transform.position = mainCamera.position + mainCamera.forward*(MainCameraBehaviour.Get.ElevationRadiusFactor + 10f);
		//patrz na kamere
		transform.LookAt(mainCamera);
	}

	//zmien skale tla
	public void ChangeBackgroundScale(int sign) 
	{
		//jesli w gore
		if(sign > 0) 
		{
			//jesli nie za duzy obraz
			if(transform.localScale.magnitude < 110 * Vector3.one.magnitude) 	
			{
				//zwieksz
				transform.localScale += Vector3.one * 0.1f;						
			}
		} 
		//jesli w dol
		else if(sign < 0) 
		{
			//jesli skalowanie wieksze niz 1
			if(transform.localScale.magnitude > Vector3.one.magnitude) 			
			{
				//to zmniejsz
				transform.localScale -= Vector3.one * 0.1f;						
			}
		}
	}

	//zmien pozycje tla
	public void ChangeBackgroundPosition(Vector2 direction) 
	{
		//jesli pozioma i nie 0
		if(direction.x != 0) 		
		{
			//w prawo
			if(direction.x > 0) 
			{
				//jesli nie za daleko
				if(transform.localPosition.x < 100) 				
				{
					//zwieksz
					transform.localPosition += mainCamera.right * 0.1f;
				}
			//w lewo
			} 
			else if(direction.x < 0) 
			{
				//jesli nie za daleko
				if(transform.localPosition.x > -100) 				
				{
					//zmniejsz
					transform.localPosition -= mainCamera.right * 0.1f;
				}
			}
		}

		//jesli pionowa i nie 0
		if(direction.y != 0) 		
		{
			//w gore
			if(direction.y > 0) 
			{
				//jesli nie za daleko
				if(transform.localPosition.z > -100) 				
				{
					//zmniejsz
					transform.localPosition -= mainCamera.up*0.1f;		
				}
			} 
			//w dół
			else if(direction.y < 0) 
			{
				//jesli nie za daleko
				if(transform.localPosition.z < 100) 				
				{
					//zwieksz
					transform.localPosition += mainCamera.up*0.1f;		
				}
			}
		}
	}

}
