/*
 * Turns a 2x2 block of board slots into one large toy that leaves the board as a single unit once
 * it reaches a collector slot. GenerateFullBigToy creates the four parts, links each part to the
 * other three, and gives them one shared BigToyFull object. Each frame, every part checks whether
 * it sits settled on a collector slot. The first part to qualify asks the level logic to collect
 * it. On success, that part clears itself and all connected parts from their slots, destroys them
 * and despawns the shared BigToyFull.
 */
using Match3Engine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BigToyPart : ChipBehaviour
{
    public TweenSet FlySet;
    public SpriteRenderer Sr;
    public Chip chip;
    /// <summary>
    /// The first part created for the block, at the lowest x and y corner; that first part points
    /// to itself.
    /// </summary>
    public BigToyPart OriginBigToyPart;
    /// <summary>
    /// Holds the other three parts of the same block and never this part itself; it is filled only
    /// by GenerateFullBigToy.
    /// </summary>
    public List<BigToyPart> ConnectedParts = new List<BigToyPart>();

    public BigToyFull FullBigToy;

    void Awake()
    {
        if (!Sr) Sr = GetComponentInChildren<SpriteRenderer>();

        // Every engine operation on the chip is locked, so the part stays put until it is
        // collected; collection starts from Update rather than from a destroy action.
        chip = GetComponent<Chip>();
        chip.chipType = "BigToyPart";
        chip.lockMatch = true;
        chip.lockReplace = true;
        chip.lockGravity = true;
        chip.lockDestroy = true;
        chip.friable = false;
        chip.matching = false;

        FieldAssistant.main.CacheItem(this);
    }

    void Update()
    {
        // Collection starts only when the chip sits exactly on its slot position and is not
        // swapping, the slot has a collector, gravity is allowed and the shared toy is not already
        // collecting.
        if (chip.parentSlot
            && chip.transform.position == chip.parentSlot.transform.position
            && !chip.swappingAnim
            && chip.parentSlot.slot
            && chip.parentSlot.slot.GetCollector()
            && SessionAssistant.Instance.CanIGravity()
            && !FullBigToy.IsCollecting()
            ) StartCoroutine(CollectChipFunction());
    }

    IEnumerator CollectChipFunction()
    {
        // StartCoroutine runs this code up to the first yield at once, so Collect(true) runs in
        // the same frame as the Update check that triggered it.
        FullBigToy.Collect(true);
        matching = true;

        yield return null;

        CollectLevelLogic cLogic = SessionAssistant.logic;
        var crushData = new CollectItemData
        {
            id = chip.id,
            item = transform,
            bornPos = transform.position,
            upScale = 0.7f,
            concreteSpriteRenderer = concreteSpriteRenderer
        };
        // If the level logic accepts the item, the whole toy is torn down; otherwise only the
        // matching flag is reset and the parts stay on the board.
        if (cLogic.Collect(crushData))
        {
            matching = false;
            if (chip.parentSlot) chip.parentSlot.slot.SetBigToyPart(null);
            GetChip().ParentRemove();
            // Unity defers Destroy to the end of the frame, so the loop below and the despawn
            // still run.
            Destroy(gameObject);

            // The three connected parts get the same slot clearing and removal, so the whole 2x2
            // toy leaves the board at once.
            foreach (BigToyPart bigToyPart in ConnectedParts)
            {
                bigToyPart.matching = false;
                if (bigToyPart.chip.parentSlot) bigToyPart.chip.parentSlot.slot.SetBigToyPart(null);
                bigToyPart.GetChip().ParentRemove();
                Destroy(bigToyPart.gameObject);
            }

            FullBigToy.Despawn();
            yield break;
        }

        AudioAssistant.Shot("ToyBottom", 0.5f);
        if (ResourceManager.GetGeneralSettings().DebugMode == true) Debug.Log("<color=red>Error - Not Collect Big Toy!</color>");
        matching = false;
    }

    void OnDestroy()
    {
        matching = false;
        FieldAssistant.main.RemoveCachedItem(this);
    }

    public override Chip GetChip()
    {
        return chip;
    }

    public override void OnPoolEnter()
    {
        base.OnPoolEnter();

        matching = false;
        chip.animController.Stop();
        // Keeps the field's list of live parts in step with the pool: a part leaves the list on
        // entering the pool and rejoins on exit.
        FieldAssistant.main.allBigToyParts.Remove(this);
    }

    public override void OnPoolExit()
    {
        base.OnPoolExit();
        chip.animController.Play("FadeInAnim");
        FieldAssistant.main.allBigToyParts.Add(this);

        // These re-apply the same locks as Awake, so a reused part behaves like a freshly created
        // one.
        chip.lockMatch = true;
        chip.lockReplace = true;
        chip.lockGravity = true;
        chip.lockDestroy = true;
        chip.friable = false;
    }

    /// <summary>
    /// Builds the toy from its corner cell; the loop visits x in the outer loop and y in the inner
    /// one, so a corner at (3,5) yields parts in the order (3,5), (3,6), (4,5), (4,6).
    /// </summary>
    public static void GenerateFullBigToy(Match3Level.BigToy bigToyData, FieldAssistant assistant)
    {
        int x2 = bigToyData.x + 2;
        int y2 = bigToyData.y + 2;

        var myParts = new List<BigToyPart>();

        for (int x = bigToyData.x; x < x2; x++)
        {
            for (int y = bigToyData.y; y < y2; y++)
            {
                var slot = assistant.GetSlot(x, y);
                var part = assistant.GetNewBigToyPart(x, y, slot.transform.position, bigToyData.type % 90);
                slot.SetBigToyPart(part);
                myParts.Add(part);
                // After the first Add, myParts[0] is fixed, so every part, the first included,
                // gets the same origin.
                part.OriginBigToyPart = myParts[0];
            }
        }

        // Each of the four parts ends up with the other three in its ConnectedParts.
        foreach (var myPart in myParts)
        {
            foreach (var other in myParts)
            {
                if (myPart != other)
                {
                    myPart.ConnectedParts.Add(other);
                }
            }
        }

        // Only the first part keeps its chip view visible; parts 1 to 3 are hidden, so the toy
        // shows one image for the block.
        for (int i = 1; i < 4; i++) myParts[i].chipView.SetActive(false);

        BigToyFull bigToyFull = PoolManager.Instance.BigToyFull_Pool.GetObject();
        bigToyFull.transform.SetParent(FieldAssistant.main.transform);
        // When the creator field assistant exists, the toy is parented to the first part instead
        // of the field.
        if (Match3Engine.Creator.CreatorFieldAssistant.main != null) bigToyFull.transform.SetParent(myParts[0].transform);
        bigToyFull.transform.position = myParts[0].transform.position;

        foreach (BigToyPart obj in myParts)
        {
            obj.FullBigToy = bigToyFull;
        }
    }
}
