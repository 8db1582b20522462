/*
 * Popup that offers one booster for coins. SetData shows the booster's prefab and price, and the
 * two buttons close the window as accepted or denied.
 */
using UnityEngine;
using TMPro;
using EventBus;

public class UIBuyBoosterWindow : UIPopupWindow
{
	public RectTransform BoosterContainer;
	public TMP_Text CoinsCount;
	BoosterType _currBooster;

	RectTransform _booster;

	public UIPopupWindow SetData( BoosterType boosterType, int coins )
    {
		_currBooster = boosterType;

		// Destroys the previous booster view so that a reused window shows only one.
		if( _booster )
        {
			Destroy( _booster.gameObject );
		}

		_booster = Instantiate( ResourceManager.GetResource <RectTransform > ( "UI/Match3/Boosters/" + boosterType.ToString(), string.Empty ) ) ;
		// Passing false keeps the prefab's local layout inside the container instead of its world
		// position.
		_booster.SetParent( BoosterContainer, false );

		CoinsCount.text = coins.ToString();

		return this;
    }

	public void ButtonBuyAction()
    {
		CloseWindow( new PopupCallbackParameters() { CallbackType = PopupCallbackType.Accepted } );
    }
	public void ButtonCloseAction()
	{
		CloseWindow( new PopupCallbackParameters() { CallbackType = PopupCallbackType.Denied } );
	}
}
