/*
 * Keeps one buff element under root for each multiplier whose buff GameController reports active.
 * Init first destroys the elements whose buff is no longer active. It then walks the container's
 * multipliers, reuses an existing element of the same type or instantiates the multiplier's
 * prefab, and re-inits each element with its type and text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMultipliers : MonoBehaviour
{
    [SerializeField] private LootboxMultipliersUIContainer multipliersContainer;
    [SerializeField] private Transform root;    

    private List<UIBuffElement> uiElements = new List<UIBuffElement>();

    public void Init()
    {
        var deleteItems = uiElements.FindAll(x => !MonoSingleton<GameController>.Instance.IsBuffActive(x.Type));

        for (int i = 0; i < deleteItems.Count; i++)
        {
            var item = deleteItems[i];
            uiElements.Remove(item);
            Destroy(item.gameObject);
        }

        for (int i = 0; i < multipliersContainer.Multipliers.Count; i++)
        {
            var item = multipliersContainer.Multipliers[i];

            if (MonoSingleton<GameController>.Instance.IsBuffActive(item.type))
            {
                var currentElement = uiElements.Find(x => x.Type == item.type);
                // Find returns null when no element has this type, which leads to a new one being
                // created.
                if (!currentElement)
                {
                    currentElement = Instantiate(item.buffElement, root);
                    uiElements.Add(currentElement);
                }
                currentElement.Init(item.type, item.text);
            }
        }
    }
}
