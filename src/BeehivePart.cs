/*
 * Makes one chip cell of a 2x2 beehive that cannot be matched, swapped or moved by gravity. A
 * match next to any part raises the shared BeehiveFull counter, and the predicate passes once the
 * hive is ready. Destroying one part pushes a near-match into the other three, or explodes them if
 * that fails, and triggers the full hive's destruction. GenerateFullBeehive builds the 2x2 block,
 * links each part to the other three and attaches one pooled BeehiveFull to all of them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Match3Level;
using Match3Engine.Creator;

public class BeehivePart : Match3Engine.ChipBehaviour
{
    public SpriteRenderer Sr;
    public Match3Engine.Chip chip;
    public BeehivePart OriginBeehivePart;
    public BeehiveFull FullBeehive;

    public List<BeehivePart> ConnectedParts = new List<BeehivePart>();

    private void Awake()
    {
        if (!Sr) Sr = GetComponentInChildren<SpriteRenderer>();

        chip = GetComponent<Match3Engine.Chip>();
        chip.chipType = "BeehivePart";

        chip.lockMatch = true;
        chip.lockReplace = true;
        chip.lockGravity = true;
        chip.friable = true;

        Match3Engine.FieldAssistant.main.CacheItem(this);

        chip.DestroyChipAction += (() =>
        {
            StartCoroutine(DestroyChipFunction());
        });
        // Each nearby match adds one to the shared hive counter. The chip counts as matched only
        // once IsReadyForDestroy holds.
        chip.MatchNearPredicate += ChipMatchNearPredicate;
    }

    private void OnDestroy()
    {
        matching = false;
        Match3Engine.FieldAssistant.main.RemoveCachedItem(this);
    }

    public void ProcessBooster(BoosterType booster)
    {
        if (booster == BoosterType.Lasso)
        {
            chip.ProcessMatchNear(null);
            // Clears the disabled flag that the counter's setter sets, so further increments are
            // accepted without waiting for UnLock or a completed move.
            FullBeehive.ResetMatchCounting();
        }
    }

    public override Match3Engine.Chip GetChip()
    {
        return chip;
    }

    IEnumerator DestroyChipFunction()
    {
        foreach (var part in ConnectedParts)
        {
            // Passes the same trigger chip on so that chained parts act on the same match. A part
            // that refuses the near-match is exploded instead.
            var success = part.chip.ProcessMatchNear(chip.LastNearMatchChip);

            if (!success)
                part.chip.ProcessExplodeIn();
        }

        // Moves the hive under the field, so it keeps playing when this part is removed or
        // despawned.
        FullBeehive.transform.SetParent(Match3Engine.FieldAssistant.main.transform);
        
        FullBeehive.PlayDestroy(chip.LastNearMatchChip);

        if (chip.lockDestroy)
        {
            chip.destroing = false;
            yield break;
        }


        matching = true;
        yield return StartCoroutine(DestroyChipNowRoutine());
    }

    IEnumerator DestroyChipNowRoutine()
    {
        chip.animController.Play("DestroyAnim");

        if (chip.parentSlot)
        { 
            // Clears the slot's link to this part before the 0.1s wait, so the slot no longer
            // reports the part while it animates out.
            chip.parentSlot.slot.SetBeehivePart(null);
        }

        yield return new WaitForSeconds(0.1f);

        matching = false;
        chip.ParentRemove();

        // Despawn waits until the destroy animation has finished.
        var wait_anim = new WaitWhile(() => chip.animController.isPlaying);
        yield return wait_anim;

        Despawn();
    }

    bool ChipMatchNearPredicate(Match3Engine.Chip near)
    {
        FullBeehive.NearMatchesCount++;
        return FullBeehive.IsReadyForDestroy;
    }

    public override void OnPoolEnter()
    {
        base.OnPoolEnter();

        matching = false;
        chip.animController.Stop();

        Match3Engine.FieldAssistant.main.allBeehiveParts.Remove(this);
    }

    public override void OnPoolExit()
    {
        base.OnPoolExit();

        chip.animController.Play("FadeInAnim");
        Match3Engine.FieldAssistant.main.allBeehiveParts.Add(this);

        // The lock flags are set again on every pool exit, because a pooled chip may have been
        // changed while it was in use.
        chip.lockMatch = true;
        chip.lockReplace = true;
        chip.lockGravity = true;
        chip.friable = true;
    }

    public static void GenerateFullBeehive(Beehive beehiveData, Match3Engine.FieldAssistant assistant)
    {
        // The block covers x..x+1 and y..y+1. With x in the outer loop, parts[0] is the cell at
        // (x, y).
        int endX = beehiveData.x + 2;
        int endY = beehiveData.y + 2;

        var parts = new List<BeehivePart>();

        for (int x = beehiveData.x; x < endX; x++)
        {
            for (int y = beehiveData.y; y < endY; y++)
            {
                var parentSlot = assistant.GetSlot(x, y);

                var newBeehivePart = assistant.GetNewBeehivePart(x, y, parentSlot.transform.position);
                parentSlot.SetBeehivePart(newBeehivePart);
                parts.Add(newBeehivePart);
                // parts[0] already exists on the first pass, so the first part points to itself.
                // All four parts share it as origin.
                newBeehivePart.OriginBeehivePart = parts[0];

            }
        }

        foreach (var part1 in parts)
        {
            foreach (var part2 in parts)
            {
                // Each part gets the other three parts, never itself, so ConnectedParts ends up
                // with three entries.
                if(part1 != part2)
                    part1.ConnectedParts.Add(part2);
            }
        }

        var fullBeehive = MonoSingleton<Match3Engine.PoolManager>.Instance.BeehiveFull_Pool.GetObject();
        fullBeehive.transform.SetParent(Match3Engine.FieldAssistant.main.transform);

        // Inside the level creator, the hive is parented to the origin part instead of the field.
        if (CreatorFieldAssistant.main != null)
        {
            fullBeehive.transform.SetParent(parts[0].transform);
        }

        fullBeehive.transform.position = parts[0].transform.position;
        fullBeehive.Init(parts[0]);

        foreach (var part in parts)
        {
            part.FullBeehive = fullBeehive;
        }
    }
}
