/*
 * Turns pointer input on a building's collider into feedback and actions. A click animates the
 * building, forwards the event to the target building, queues the first action entry on a
 * character fetched by name, restarts the listed particles, plays a named sound and hands off to
 * an optional modifier. A press on a customizable parent building shows the press arrow after a
 * short hold and starts customization after a longer one. A broken press hides the arrow again.
 * Each handler calls the base class first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Assets.Scripts.Cutscene;
using CharacterSystem;

public class BuildingInteract : InteractableObject3D
{
	public BuildingGameObject targetBuilding;
	public BuildingAnimation buildingAnimation;
	public BuildingActionData[] actionData;
	public Transform arrowIconAttachPoint;
	public BuildingInteractModifier modifier;

	public override void OnClick(PointerEventData eventData)
	{
		base.OnClick(eventData);
		if (buildingAnimation != null)
		{
			buildingAnimation.AnimateClick();
		}
		if (targetBuilding != null)
		{
			targetBuilding.OnBuildingClick(eventData);
		}
		// actionData is read without a null check, so an empty array is the way to skip this step;
		// only entry 0 is ever queued.
		if (actionData.Length > 0)
		{
			BaseCharacter aliceCharacter = GameController.Instance.GetCharacterByName("Alice");
			// The implicit bool check skips queuing when no character with that name is found.
			if (aliceCharacter)
			{
                aliceCharacter.CharacterAI.AddBuildingActionStage(actionData[0]);
            }
		}

		PlayParticlesOnClick();
		PlayAudioOnClick();

        if (modifier != null)
        {
            modifier.StartInteract();
        }
    }

	public override void OnPress(PointerEventData eventData, float pressDuration)
	{
		base.OnPress(eventData, pressDuration);
		// Presses are ignored while ActionManager reports a run, so no arrow or customization can
		// start then.
		if (ActionManager.Instance.IsRunning)
			return;

		if (targetBuilding == null)
		{
			return;
		}

		// Each press callback re-checks the duration, so the longer threshold is tested first: 1.3
		// starts customizing, 0.5 shows the arrow, 0.2 does nothing.
		if (targetBuilding.Parent != null && targetBuilding.Parent.IsCustomizable())
		{
			if (pressDuration > 1.15f) // Начаток редактирования
			{
				UIGameWindow uiGameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
				// The arrow is hidden before customization starts so it does not stay on screen.
				uiGameWindow.iconsContainer.HidePressArrow(this);
				targetBuilding.Parent.StartBuildingCustomize();
			}
			else if (pressDuration > 0.25f) // Показ стрелочки, зажато долго
			{
				UIGameWindow uiGameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
				uiGameWindow.iconsContainer.ShowPressArrow(this);
			}
		}
	}

	public override void OnBreakPress(PointerEventData eventData, float pressDuration)
	{
		base.OnBreakPress(eventData, pressDuration);
		if (targetBuilding == null)
		{
			return;
		}

		// Mirrors the press condition, so the arrow is hidden only where it could have been shown.
		if (targetBuilding.Parent != null && targetBuilding.Parent.IsCustomizable())
		{
			UIGameWindow uiGameWindow = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
			uiGameWindow.iconsContainer.HidePressArrow(this);
		}
	}

	/// <summary>
	/// Restarts every listed system from the beginning: a running one is cleared and its start
	/// delay set to 0 so the effect shows at once on each click.
	/// </summary>
	private void PlayParticlesOnClick()
	{
		for (int i = 0, imax = particles.Count; i < imax; i++)
		{
			if (particles[i].isPlaying)
				particles[i].Clear();

			particles[i].startDelay = 0;
			particles[i].Play();
		}

		for (int i = 0, imax = particleSpawns.Count; i < imax; i++)
		{
            // Spawn entries without a Particle are skipped, with a log only in DebugMode2.
            if (particleSpawns[i].Particle == null)
            {
                if (ResourceManager.GetGeneralSettings().DebugMode2)
                {
                    Debug.LogError("ParticleSpawn not has particles: " + particleSpawns[i].name);
                }
                continue;
            }

            // The Particle object must carry a ParticleSystem component; it is looked up on each
            // click.
            ParticleSystem system = particleSpawns[i].Particle.GetComponent<ParticleSystem>();
			if (system.isPlaying)
				system.Clear();

			system.startDelay = 0;
			system.Play();
		}

    }

	public string audioClipName;

	void PlayAudioOnClick()
	{
        // Plays only when an AudioManager exists, looking the clip up by audioClipName in the
        // QuestAudioContainer container.
        if (AudioManager.HasInstance){
            AudioManager.Instance.PlayACSound("QuestAudioContainer", audioClipName);
        } 	
	}

    public List<ParticleSystem> particles = new List<ParticleSystem>();

	public List<ParticleSpawn> particleSpawns = new List<ParticleSpawn>();
}
