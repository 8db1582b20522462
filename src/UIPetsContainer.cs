/*
 * Activates the pet whose GameObject name matches the given item and deactivates all others; the
 * match is by name, not by reference.
 */
using UnityEngine;

public class UIPetsContainer : MonoBehaviour
{
    public UIPetsItem[] pets;

    public void UpdateContainer(UIPetsItem pet)
    {
        for (int i = 0; i < pets.Length; i++)
        {
            UIPetsItem currentPet = pets[i];
            if (currentPet.name == pet.name)
            {
                currentPet.Activate();
            }
            else
            {
                currentPet.Deactivate();
            }
        }
    }   
}
