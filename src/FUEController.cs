using Assets.Scripts.Core;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Controls all FUEs that require special behavior to be scheduled and triggered by conditions
/// </summary>
public class FUEController
{
    private List<SchedulableFUE> _schedulableFUEs = new List<SchedulableFUE>();

    public FUEController()
    {
        InitSchedulableFUEs();
    }

    /// <summary>
    /// Checks if there is any FUEs to be scheduled.
    /// Called in any context where a scheduled FUE may trigger an UI or open a window, e.g. in GameUI.OnReset()
    /// </summary>
    public void TryScheduleNewFUE()
    {
        // Foreach not scheduled FUE, call `ShouldScheduleFUE()` and `ScheduleFUE`
        foreach (SchedulableFUE fue in _schedulableFUEs)
        {
            // A FUE already scheduled is not evaluated again. When ForceFue is on, every FUE
            // counts as scheduled, so none is scheduled here.
            if (IsFUEScheduled(fue.Name))
            {
                continue;
            }

            if (fue.ShouldScheduleFUE())
            {
                ScheduleFUE(fue.Name);
            }
        }
    }

    /// <summary>
    /// Checks if there are any scheduled FUEs.
    /// <br>Called in any context where a scheduled FUE may trigger an UI or open a window, such as <see cref="GameUIController.OnStartMainMap"/></br>
    /// </summary>
    public bool TryShowScheduledFUE()
    {
        // Foreach scheduled fue, call `ShouldShowFUE()` and show it
        foreach (SchedulableFUE fue in _schedulableFUEs)
        {
            // Shows at most one FUE per call, in registration order. The FUE is cleared from the
            // saved list before the window opens, so it will not show twice.
            if (IsFUEScheduled(fue.Name) && fue.ShouldShowFUE())
            {
                ClearScheduledFUE(fue.Name);
                UIGameFUEWindow guideWindow = UIMainController.Instance.GetWindow<UIGameFUEWindow>("GameFUE");
                guideWindow.OpenWindow();
                guideWindow.LoadFUE(fue.Name);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Schedule an existing FUE. Adds an FUE name to the saved scheduled FUEs
    /// </summary>
    public void ScheduleFUE(string fueName)
    {
        if (!MonoSingleton<StorageController>.Instance.Progress.ScheduledFUEs.Contains(fueName))
        {
            MonoSingleton<StorageController>.Instance.Progress.ScheduledFUEs.Add(fueName);
        }
    }

    /// <summary>
    /// Clear the scheduled FUE with name. Removes an FUE name from the saved scheduled FUEs
    /// </summary>
    public void ClearScheduledFUE(string fueName)
    {
        MonoSingleton<StorageController>.Instance.Progress.ScheduledFUEs.Remove(fueName);
    }

    /// <summary>
    /// Checks if a given fue is scheduled
    /// </summary>
    public bool IsFUEScheduled(string fueName)
    {
        // ForceFue makes every FUE count as scheduled, so TryShowScheduledFUE shows the first one
        // whose show condition holds.
        return MonoSingleton<StorageController>.Instance.Progress.ScheduledFUEs.Contains(fueName)
            || ResourceManager.GetGeneralSettings().ForceFue;
    }

    public string GetUnlockBoosterFUEKey(BoosterType boosterType)
    {
        // Example: a booster type named Hammer gives "unlock_booster_hammer".
        return $"unlock_booster_{boosterType.ToString().ToLower()}";
    }

    /// <summary>
    /// A FUE is registered only when its name setting is non-empty. The order here is the priority
    /// order used by TryShowScheduledFUE.
    /// </summary>
    private void InitSchedulableFUEs()
    {
        GameSettings gameSettings = ResourceManager.GetGameSettings();
        // FUE Recustomization
        if (!string.IsNullOrEmpty(gameSettings.fueRecustomizationName))
        {
            string name = gameSettings.fueRecustomizationName;
            _schedulableFUEs.Add(new SchedulableFUE
            (
                name,
                () => // Match 3 level must be one higher than the setting value to maintain backwards compatibilty
                {
                    // Uses equality, not >=, so scheduling happens only while the level is exactly
                    // setting + 1. If that level is skipped between checks, the FUE never
                    // schedules.
                    return MonoSingleton<GameController>.Instance.GetMatch3Level(actualLevel: false, isMainBrunch: true) ==
                        gameSettings.fueRecustomizationMatch3Level + 1;
                },
                () =>
                {
                    // Shows only once the configured building can be customized. The building
                    // lookup is not null-checked here.
                    return MonoSingleton<GameController>.Instance.Locations.GetBuildingByName(gameSettings.fueRecustomizationBuildingName).IsCustomizable();
                }
            ));
        }

        // FUE History Photos
        if (!string.IsNullOrEmpty(gameSettings.fueHistoryPhotosName))
        {
            string name = gameSettings.fueHistoryPhotosName;
            _schedulableFUEs.Add(new SchedulableFUE
            (
                name,
                () =>
                {
                    return MonoSingleton<GameController>.Instance.GetMatch3Level(actualLevel: false, isMainBrunch: true) ==
                        gameSettings.fueHistoryPhotosMatch3Level + 1;
                },
                () =>
                {
                    return true;
                }
            ));
        }

    }

}
