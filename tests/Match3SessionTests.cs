using System;
using Match3Engine;
using FieldData = Match3Level.FieldData;
using UnityEngine;
using Xunit;

/// <summary>
/// The field's rules, on level 1 entered from the garden (its tutorial done) and started again
/// with the cells a test sets, as the retry and the creator start a level.
/// </summary>
public class Match3SessionTests
{
    private static void PlayLevel1(Action<FieldData> edit, Action test)
    {
        TestGame.Run(null, server =>
        {
            Match3PlayTests.Boot(server);
            Assets.Scripts.Core.StorageController.Instance.SavesData.fueData.SaveFue("fue_level1");
            Match3PlayTests.StartLevel(Match3PlayTests.OpenLevelWindow());
            var fd = LevelLoadController.GetFieldData(1);
            edit(fd);
            LevelLoadController.LoadLevel(fd);
            TestGame.RunUntil(() => SessionAssistant.Instance.CanIMatch(), "the level did not start again");
            Host.RunFrames(5);
            test();
        });
    }

    /// <summary>
    /// The bottom row's four and the one above them all of colour 0, fenced by other colours: a
    /// group of five.
    /// </summary>
    private static void FiveOfColour0(FieldData fd)
    {
        for (int x = 0; x < 4; x++)
            fd.GetCell(x, 4).color = 0;
        fd.GetCell(0, 3).color = 0;
        fd.GetCell(1, 3).color = 2;
        fd.GetCell(0, 2).color = 1;
    }

    /// <summary>
    /// A group of five collapses into a bomb on the tapped slot; the bomb tapped next blasts and
    /// spends a move of its own.
    /// </summary>
    [Fact]
    public void BigGroupMakesABombThatBlasts()
    {
        PlayLevel1(FiveOfColour0, () =>
        {
            var slot = FieldAssistant.main.GetSlot(0, 0);
            Assert.Equal(5, slot.FindWayForSlot().Count);
            Match3PlayTests.PlayMove(slot);
            var bomb = slot.GetChip();
            Assert.NotEqual(Chip.PowerupType.Empty, bomb.powerup);
            Assert.Single(FieldAssistant.main.allBombs);
            Assert.Equal(19, SessionAssistant.MovesCount);
            Assert.Equal(5, SessionAssistant.logic.GetTask(0).Collected);

            Match3PlayTests.Tap(slot);
            TestGame.RunUntil(() => SessionAssistant.MovesCount == 18 && SessionAssistant.Instance.CanIWait(), "the bomb did not blast");
            Assert.Empty(FieldAssistant.main.allBombs);
            Assert.All(FieldAssistant.main.allSlots, s => Assert.NotNull(s.GetChip()));
        });
    }

    /// <summary>
    /// A chip under a lock: a tap on it spends no move; a match of its group takes one hit from
    /// the lock and leaves the chip in place, locked while power is left, freed by the last hit.
    /// </summary>
    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    public void LockTakesAHitPerMatch(int power)
    {
        PlayLevel1(fd => fd.GetCell(1, 4).locks = power, () =>
        {
            var locked = FieldAssistant.main.GetSlot(1, 0);
            var chip = locked.GetChip();
            Assert.Equal(power, locked.GetLock().power);
            Match3PlayTests.Tap(locked);
            Host.RunFrames(120);
            Assert.Equal(20, SessionAssistant.MovesCount);

            var start = FieldAssistant.main.GetSlot(0, 0);
            Assert.Contains(locked, start.FindWayForSlot());
            Match3PlayTests.PlayMove(start);
            Assert.Equal(19, SessionAssistant.MovesCount);
            Assert.Same(chip, locked.GetChip());
            if (power == 1)
            {
                Assert.Null(locked.GetLock());
                Assert.False(chip.lockGravity);
            }
            else
                Assert.Equal(1, locked.GetLock().power);
        });
    }

    /// <summary>
    /// A bomb put where another was just put (the level's end turns moves left into bombs on
    /// random slots) replaces it on the field, which then holds one bomb to set off.
    /// </summary>
    [Fact]
    public void ABombReplacedByAnotherLeavesTheField()
    {
        PlayLevel1(fd => { }, () =>
        {
            FieldAssistant.main.AddPowerup(2, 2, 1);
            FieldAssistant.main.AddPowerup(2, 2, 3);
            Host.RunFrames(5);
            Assert.IsType<BombCross>(Assert.Single(FieldAssistant.main.allBombs));
        });
    }

    /// <summary>
    /// A chip with no neighbour of its colour forms no group: the tap leaves it and the moves
    /// alone.
    /// </summary>
    [Fact]
    public void LoneChipMakesNoMove()
    {
        PlayLevel1(fd => fd.GetCell(2, 2).color = 0, () =>
        {
            var slot = FieldAssistant.main.GetSlot(2, 1);
            var chip = slot.GetChip();
            Assert.Null(slot.FindWayForSlot());
            Match3PlayTests.Tap(slot);
            Host.RunFrames(120);
            Assert.Equal(20, SessionAssistant.MovesCount);
            Assert.Same(chip, slot.GetChip());
        });
    }
}
