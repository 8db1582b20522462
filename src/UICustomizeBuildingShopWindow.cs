/*
 * Building shop confirmation window that reports accept or decline both to one stored callback and
 * to OnChoise subscribers, then closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UICustomizeBuildingShopWindow : UIBaseWindow
{
    public event Action<PopupCallbackType> OnChoise;

    private Action<PopupCallbackType> m_Callback;

    public void OpenBuildingShopWindow(Action<PopupCallbackType> callback)
    {
        // Replaces any earlier callback; this method only stores it.
        m_Callback = callback;
    } 
		
    public void OnAcceptButtonClick()
    {
	    // The stored callback runs before event subscribers, and the window closes only after both
	    // have been notified.
	    EventHelper.SafeCall( m_Callback, PopupCallbackType.Accepted );
	    EventHelper.SafeCall( OnChoise,  PopupCallbackType.Accepted );
				
	    CloseWindow();
    }
		
    public void OnDeclineButtonClick()
    {
	    EventHelper.SafeCall( m_Callback, PopupCallbackType.Denied );
	    EventHelper.SafeCall( OnChoise, PopupCallbackType.Denied );
				
	    CloseWindow();
    }
}
