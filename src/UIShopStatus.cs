/*
 * Status view of a shop cell. SetStatus activates it and records the status, Disable deactivates
 * it, and back holds the background image set by UIShopItem.
 */
using UnityEngine;
using UnityEngine.UI;
using Shop;

public class UIShopStatus : MonoBehaviour
{
    public Transform position;
    public Status status;
    
    public Image back;

    private Transform icon;

    public void SetStatus(Status status, Transform icon)
    {
        gameObject.SetActive(true);

        this.status = status;
    }
	
    public void Disable()
    {
        gameObject.SetActive( false );
    }

    void OnDisable()
    {
    }
}
