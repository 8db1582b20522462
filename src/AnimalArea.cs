/*
 * On a click, looks up this area's data by key from the game controller, then opens the AnimalArea
 * window pointed at this component.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class AnimalArea : MonoBehaviour, IPointerClickHandler
{
	public string key;
	public AnimalAreaData data;

	public void OnPointerClick(PointerEventData eventData)
	{
        MonoSingleton<GameController>.Instance.AnimalAreaController.TryGetData(key, out data);        

        UIAnimalAreaWindow window = UIMainController.Instance.GetWindow<UIAnimalAreaWindow>("AnimalArea");
        window.AnimalArea = this;
        window.OpenWindow();        
	}
}
