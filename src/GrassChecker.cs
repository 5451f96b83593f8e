using UnityEngine;

/// <summary>
/// On enable, swaps the renderer to grassMat outside flat edit mode, or in flat edit mode only
/// after a garden object or fence change.
/// </summary>
public class GrassChecker : MonoBehaviour
{
	public Material grassMat;		//trawa unlitowa

	//przy wlaczeniu
	void OnEnable()
	{
		//jesli glowny kontroler nie null
		if(MainControllerBehaviour.Get != null)
		{
			//komponent renderki
			Renderer thisRend = gameObject.GetComponent<Renderer>();

			//jesli nie tryb edycji plaskiej
			if(!MainControllerBehaviour.Get.FlatEditMode)
			{
				//jesli nie unlitowy material
				if(thisRend.material.name != grassMat.name + " (Instance)")
				{
					//ustaw wartosc
					thisRend.material = grassMat;
				}
			}
			//jesli tryb edycji plaskiej
			else
			{
				//jesli dodano obiekt do ogrodu lub ogrodzenie
				if((GardenEditor.GetInstance() != null && GardenEditor.GetInstance().ObjectAdded) ||
					(AreaGizmo.Get != null && AreaGizmo.Get.FenceChanged))
				{
					//jesli nie unlitowy material
					if(thisRend.material.name != grassMat.name + " (Instance)")
					{
						//ustaw wartosc
						thisRend.material = grassMat;
					}
				}
			}
		}
	}
}
