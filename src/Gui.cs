using UnityEngine;

/// <summary>
/// Static IMGUI helpers; all PC values are fractions of the screen from 0 to 1, not percentages out
/// of 100.
/// </summary>
public class Gui
{	
	//staly styl dla borderów
	public static GUIStyle simpleBorder = new GUIStyle();

	/*Metody*/

	//zamienia prostokat w procentach ekranu na piksele
	public static Rect RectPC(float leftPC, float topPC, float widthPC, float heightPC) 
	{
		//lewo
		float left = leftPC*Screen.width;
		//góra
		float top = topPC*Screen.height;
		//szerokosc
		float width = widthPC*Screen.width;
		//wysokosc
		float height = heightPC*Screen.height;
		//zwrotka prostokatu px		
		return new Rect(left, top, width, height);		
	}

	//ustawia rozmiar czcionki, w zaleznosci od tego jak ma byc wysoki naglowek
	public static GUIStyle CalcFontSizeBasedOnHeight(string text, float textHeightPC, GUIStyle gS) 
	{
		//rozmiar tekstu
		Vector2 textSize = Vector2.zero;
		//tekst content typu
		GUIContent gC = new GUIContent(text);
		//wysokosc tekstu px
		float textHeightPX = textHeightPC*Screen.height - gS.padding.vertical;
		//domyslny rozmiar fontu
		gS.fontSize = 15;	
		//styl
		textSize = gS.CalcSize(gC);
		//jesli wiekszy tekst
		if(textSize.y > textHeightPX) 						
		{ 
			//zmniejszaj font dopuki tekst wiekszy niz okno
			do 							
			{
				//zmniejsz
				gS.fontSize --;
				//rozmiar
				textSize = gS.CalcSize(gC);

			} while(textSize.y > textHeightPX && gS.fontSize > 1);
				
			//zwroc font
			return gS;
		} 
		//jesli mniejsze
		else if(textSize.y < textHeightPX) 					
		{
			//zwiekszaj dopoki tekst mniejszy niz okno
			do 							
			{
				//zwieksz
				gS.fontSize ++;
				//rozmiar
				textSize = gS.CalcSize(gC);

			} while(textSize.y < textHeightPX);
		
			//cofnij zwiekszenie
			gS.fontSize --;

			//zwroc font
			return gS;
		}

		// Reached only when size at font 15 exactly matches the target height.
		return gS;
	}

	//zwraca szerokosc tekstu w procentach od 0 do 1
	public static float CalcTextWidthPC(string text, GUIStyle gS) 
	{
		//tekst content
		GUIContent gC = new GUIContent(text);

		//zwrotka szerokosc w procentach &od 0 do 1
		return (float)gS.CalcSize(gC).x/(float)Screen.width;
	}

	//zwraca szerokość content w procentach od 0 do 1
	public static float CalcContentWidthPC(GUIContent gC, GUIStyle gS) 
	{
		//zwrotka szerokosc w procentach &od 0 do 1
		return (float)gS.CalcSize(gC).x/(float)Screen.width + 0.005f;
	}

	//zwraca wysokosc content
	public static float CalcContentHeightPC(GUIContent gC, float widthPC, GUIStyle gS) 
	{
		//wysokosc
		float height = gS.CalcHeight(gC, widthPC*Screen.width);
		//zwrotka
		return (float)height/(float)Screen.height + 0.01f;
	}

	//ustawia rozmiar etykiety tekstu
	public static GUIStyle SetGuiTextFontSize(string text, float textWidthPC, float textHeightPC, GUIStyle gS) 
	{
		//zmienne
		int fontSizeF = 0;
		int fontSizeC = 0;
		float fontSize = 0;
		bool sizeDone = false;
		Vector2 sizeTaken = Vector2.zero;

		//komponent content
		GUIContent gC = new GUIContent(text);

		//rozmiar tekstu w pixelach
		float textWidthPX = Mathf.Floor(textWidthPC*Screen.width) - gS.padding.horizontal;
		float textHeightPX = Mathf.Floor(textHeightPC*Screen.height) - gS.padding.vertical;

		//jesli font 0
		if(gS.fontSize == 0)	
		{
			// A fontSize of 0 means the style's default, so it is raised to 1 to make the
			// proportional step below start from a real size.
			gS.fontSize ++;
		}

		//rozmiar
		sizeTaken = gS.CalcSize(gC);

		//wysokosc
		while(!sizeDone) 
		{		
			// Font size is scaled by target over measured height, then the floor and ceiling are
			// tried; the ceiling is kept only if it does not overshoot.
			fontSize = (float)gS.fontSize*textHeightPX/sizeTaken.y;
			fontSizeF = Mathf.Max(1, Mathf.FloorToInt(fontSize));
			fontSizeC = Mathf.CeilToInt(fontSize);
			//pierwsza wartosc
			gS.fontSize = fontSizeF;
			//styl
			sizeTaken = gS.CalcSize(gC);
			//wysokosc z pierwsza wartoscia
			if(sizeTaken.y == textHeightPX || (sizeTaken.y > textHeightPX && gS.fontSize == 1)) 
			{
				sizeDone = true;
			}
			else if(sizeTaken.y < textHeightPX) 
			{		
				//druga wartosc
				gS.fontSize = fontSizeC;
				//styl
				sizeTaken = gS.CalcSize(gC);
				//jesli rowna
				if(sizeTaken.y == textHeightPX) 
				{
					sizeDone = true;
				}
				//jesli jest wieksza
				else if(sizeTaken.y > textHeightPX) 
				{
					//przypisz pierwsza wartosc
					gS.fontSize = fontSizeF;
					sizeDone = true;
				}
			}
		}

		//szerokosc z nowym rozmiarem font
		sizeTaken = gS.CalcSize(gC);

		//jesli szerokosc wieksza
		if(sizeTaken.x > textWidthPX) 
		{
			sizeDone = false;
			//ustaw szerokosc
			while(!sizeDone) 
			{		
				//pierwsza wartosc
				fontSize = (float)gS.fontSize*textWidthPX/sizeTaken.x;
				// Same proportional step for width, run only when the height fit is too wide, so
				// the result satisfies both limits.
				fontSizeC = Mathf.CeilToInt(fontSize);
				fontSizeF = Mathf.FloorToInt(fontSize);
				gS.fontSize = fontSizeF;
				//styl
				sizeTaken = gS.CalcSize(gC);
				//szerokosc z pierwsza wartoscia
				if(sizeTaken.x == textWidthPX) 
				{
					sizeDone = true;
				}
				else if(sizeTaken.x < textWidthPX) 
				{		
					//druga wartosc
					gS.fontSize = fontSizeC;
					//styl
					sizeTaken = gS.CalcSize(gC);
					//jesli rowna
					if(sizeTaken.x == textWidthPX) 
					{
						sizeDone = true;
					}
					//jesli jest wieksza
					else if(sizeTaken.x > textWidthPX) 
					{
						//przypisz pierwsza wartosc
						gS.fontSize = fontSizeF;
						sizeDone = true;
					}
				}
			}
		}

		//zwrócenie wartości
		return gS;
	}

	//zwraca rozmiar images w procentach
	public static Vector2 GetImageSizePC(Texture image, GUIStyle gS) 
	{
		//rozmiar tekstury
		Vector2 size = Vector2.zero;

		//jesli niezerowa
		if(image != null) 	
		{
			//rozmiar ekranu	
			float width = Screen.width;
			float height = Screen.height;
			//rozmiar procentowy
			size.x = (image.width + gS.padding.left + gS.padding.right)/width;
			// Padding is added before dividing, so the fraction covers the whole styled box; a
			// null image gives zero size.
			size.y = (image.height + gS.padding.top + gS.padding.bottom)/height;
		}

		//wartosc zwrotna
		return size;
	}

	//zwraca szerokość i wysokość tekstury w pix
	public static Vector2 GetImageSize(Texture image, GUIStyle gS) 
	{
		//rozmiar tekstury
		Vector2 size = Vector2.zero;
		//rozmiar w pikselach
		size.x = image.width + gS.padding.left + gS.padding.right;
		size.y = image.height + gS.padding.top + gS.padding.bottom;
		//wartosc zwrotna
		return size;
	}

	//zwraca wspolczynnik skalowania dopasowujacy obraz do pola
	public static float GetImageFitScale(Texture image, float fieldWidthPC, float fieldHeightPC)
	{
		//wspolczynniki
		float scaleX = 0f;
		float scaleY = 0f;

		//rozmiar pola
		float fieldWPX = Screen.width*fieldWidthPC;
		float fieldHPX = Screen.height*fieldHeightPC;

		//jesli szerokośc obrazka jest wieksza niz szerokoś pola
		if(image.width > fieldWPX) 
		{
			//szerokość obrazka ma zostać wyskalowana
			scaleX = fieldWPX/image.width;
		}
		else
		{
			//bez zmian
			scaleX = 1f;
		}

		//jesli wysokosc tekstury jest wieksza niz wysokosc pola
		if(image.height > fieldHPX) 
		{
			//wysokość obrazka ma zostac skalowana
			scaleY = fieldHPX/image.height;
		}
		else
		{
			//bez zmian
			scaleY = 1f;
		}

		//zwróć wartość
		if(scaleX < scaleY) 
		{
			// The smaller factor keeps the whole image inside the field; a result of 1 means it
			// already fits and is never enlarged.
			return scaleX;
		} 
		else 
		{
			return scaleY;
		}
	}

	//zwraca wysokosc proporcjonalnie przeliczona z ograniczenia szerokosci
	public static float CalcImageHeight(Texture image, float widthPC, GUIStyle gS) 
	{
		//rozmiar
		Vector2 texSize = GetImageSizePC(image, gS);
		//jesli szerokosc jest wieksza
		if(texSize.x > widthPC) 
		{
			//skoryguj rozmiar w pionie
			return texSize.y*widthPC/texSize.x;
		}
		//jesli nie
		return texSize.y;
	}

	/*GUI Borders */
	//rysuj obrys prostokąta
	/* RectPx - rozmiar prostokąta (x, y, width, height)
	 * BorderTexture - textura paska ramki
	 * BorderWidthPx - grubość paska ramki
	 */
	public static void DrawSimpleBorder(Rect rectPx, Texture borderTexture, float borderWidthPx) 	
	{
		//pozycje ramek
		Vector2 topLeft = Vector2.zero;
		Vector2 topRight = Vector2.zero;
		Vector2 bottomLeft = Vector2.zero;
		//pozycje lewa gorna
		topLeft.x = rectPx.x;	
		topLeft.y = rectPx.y;
		//pozycja prawa górna
		topRight.x = rectPx.x + rectPx.width - borderWidthPx;
		topRight.y = rectPx.y;
		//pozycja lewa dolna
		bottomLeft.x = rectPx.x;
		bottomLeft.y = rectPx.y + rectPx.height - borderWidthPx;
		//ramka ma byc tekstura
		simpleBorder.normal.background = (Texture2D)borderTexture;

		//ramki typu label
		GUI.Label(new Rect(topLeft.x, topLeft.y, rectPx.width, borderWidthPx), string.Empty, simpleBorder);
		GUI.Label(new Rect(topLeft.x, topLeft.y, borderWidthPx, rectPx.height), string.Empty, simpleBorder);
		GUI.Label(new Rect(topRight.x, topRight.y, borderWidthPx, rectPx.height), string.Empty, simpleBorder);
		GUI.Label(new Rect(bottomLeft.x, bottomLeft.y, rectPx.width, borderWidthPx), string.Empty, simpleBorder);
	}

	//rysuj interspace
	public static void DrawInterspace(Rect rectPx, Texture interspaceTexture, float interspaceWidthPx) 
	{
		//pozycja
		Vector2 interPos = Vector2.zero;
		//pozycja lewego gornego
		interPos.x = rectPx.x;
		interPos.y = rectPx.y + rectPx.height/2;
		//ustaw teksture
		simpleBorder.normal.background = (Texture2D)interspaceTexture;
		//inter typu label
		GUI.Label(new Rect(interPos.x, interPos.y, rectPx.width, interspaceWidthPx), string.Empty, simpleBorder);
	}

	//rysuj interspace z dwoma teksturami poziomo
	public static void DrawDoubleHorizontalInterspace(Rect rectPx, Texture upTexture, Texture downTexture, float interspaceWidthPx) 
	{
		//pozycja
		Vector2 interPos = Vector2.zero;
		//pozycja lewego gornego
		interPos.x = rectPx.x;
		// The two halves meet at the rectangle's vertical middle, upper texture above and lower
		// below, together interspaceWidthPx thick.
		interPos.y = rectPx.y + rectPx.height/2;

		//ustaw teksture
		simpleBorder.normal.background = (Texture2D)upTexture;
		//inter typu label
		GUI.Label(new Rect(interPos.x, interPos.y - (interspaceWidthPx/2), rectPx.width, interspaceWidthPx/2), string.Empty, simpleBorder);

		//drugi interspace
		//ustaw teksture
		simpleBorder.normal.background = (Texture2D)downTexture;
		//inter typu label
		GUI.Label(new Rect(interPos.x, interPos.y, rectPx.width, interspaceWidthPx/2), string.Empty, simpleBorder);
	}

	//rysuj interspace z dwoma teksturami pionowo
	public static void DrawDoubleVerticalInterspace(Rect rectPx, Texture leftTexture, Texture rightTexture, float interspaceWidthPx) 
	{
		//pozycja
		Vector2 interPos = Vector2.zero;
		//pozycja srodka gornej krawedzi
		interPos.x = rectPx.x + rectPx.width/2;
		interPos.y = rectPx.y;

		//ustaw teksture
		simpleBorder.normal.background = (Texture2D)leftTexture;
		//inter typu label
		GUI.Label(new Rect(interPos.x - (interspaceWidthPx/2), interPos.y, interspaceWidthPx/2, rectPx.height), string.Empty, simpleBorder);

		//drugi interspace
		//ustaw teksture
		simpleBorder.normal.background = (Texture2D)rightTexture;
		//inter typu label
		GUI.Label(new Rect(interPos.x, interPos.y, interspaceWidthPx/2, rectPx.height), string.Empty, simpleBorder);
	}

}
