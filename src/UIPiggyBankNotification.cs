/*
 * HUD notification showing the piggy bank balance. Each UpdateTimerText call pushes the current
 * balance into m_Balance, whose change listener refreshes the coin text, the shine and the button
 * twitching together; a change of the maximum balance also forces the text to the raw balance.
 */
using PiggyBank;
using TMPro;
using UnityEngine;

public class UIPiggyBankNotification : UIEventNotification, ILocalize
{
    public TMP_Text coinsInfo;
    public GameObject shine;
    public UIStandardButtonAnimation animation;

    protected ChangingValue<int> m_Balance;
    protected PiggyBankEventItem m_PiggyBankItem;

    public override void Init(SpecialEventItem item)
    {
        m_PiggyBankItem = (PiggyBankEventItem)item;
        base.Init(item);
        m_Balance.OnValueChanged.AddListener(OnBalanceChanged);
        maxValueCheck = m_PiggyBankItem.MaxBalance;
    }

    /// <summary>
    /// Last MaxBalance seen, compared on every timer update to catch a change of the maximum.
    /// </summary>
    int maxValueCheck;
    protected void OnBalanceChanged(int prevValue, int newValue)
    {
        // Acts only on a real change, so repeated updates with the same balance leave the text,
        // shine and animation alone.
        if (newValue != prevValue)
        {
            if (coinsInfo)
            {
                // Shows the number while not full and the localized full label once full; the same
                // full state drives the shine and the twitching.
                coinsInfo.text = !m_PiggyBankItem.IsFull ? newValue.ToString() : Language.Get(PiggyBankConstants.LOCALIZATION_PIGGY_BANK_FULL, "Events");
            }

            if (shine)
            {
                shine.SetActive(m_PiggyBankItem.IsFull);
            }

            if (animation)
            {
                animation.Twitching(m_PiggyBankItem.IsFull);
            }
        }
    }

    protected override void UpdateTimerText()
    {
        if (maxValueCheck != m_PiggyBankItem.MaxBalance)
        {
            coinsInfo.text = m_PiggyBankItem.Balance.ToString();
            maxValueCheck = m_PiggyBankItem.MaxBalance;
        }

        base.UpdateTimerText();
        m_Balance.Value = m_PiggyBankItem.Balance;
    }

    protected void UpdateCoinsText()
    {
        if (coinsInfo && m_PiggyBankItem.IsFull)
        {
            coinsInfo.text = Language.Get(PiggyBankConstants.LOCALIZATION_PIGGY_BANK_FULL, "Events");
        }
    }

    public override void OnSelect()
    {
        // Logs and removes every active window from the queue before the base selection runs.
        foreach (UIBaseWindow uIBaseWindow in UIMainController.Instance.DebugGetActiveWindows())
        {
            Debug.Log(uIBaseWindow.nameId);
            UIMainController.Instance.RemoveWindowFromQueue(uIBaseWindow);
        }
        base.OnSelect();
    }

    public void OnLanguageSwitch()
    {
        // Only the full label depends on language; a numeric balance needs no update.
        UpdateCoinsText();
    }
}
