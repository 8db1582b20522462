using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Core;
using Match3Engine;
using UnityEngine;
using Xunit;

public class Match3SessionTests : IDisposable
{
    private readonly string _folder = Path.Combine(Path.GetTempPath(), "match3-tests-" + Guid.NewGuid().ToString("N"));

    /// <summary>
    /// Each test plays from a first run's save in its own persistentDataPath.
    /// </summary>
    public Match3SessionTests()
    {
        Host.PersistentPath = _folder;
    }

    /// <summary>
    /// What a test left in statics goes: the storage holder (with its save path) and the
    /// settings ResourceManager cached (destroyed by Host.Reset).
    /// </summary>
    public void Dispose()
    {
        Host.Reset();
        typeof(GlobalStorageController).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        ResourceManager.ClearCache();
        Host.PersistentPath = null;
        if (Directory.Exists(_folder))
            Directory.Delete(_folder, true);
    }

    /// <summary>
    /// The match-3 scene's assistants on one object, as the scene holds them, then level
    /// 1 loaded and started through LevelLoadController.
    /// </summary>
    private static void StartLevel1(Action<Match3Level.FieldData> edit = null)
    {
        Host.Reset();
        var go = new GameObject("Match3");
        go.AddComponent<ContentAssistant>();
        go.AddComponent<ControlAssistant>();
        go.AddComponent<AnimationAssistant>();
        go.AddComponent<FieldAssistant>();
        go.AddComponent<SessionAssistant>();
        Pools();
        // The level's HUD (a scene prefab with its booster buttons; here none).
        var hud = new GameObject("HUD").AddComponent<HUDController>();
        Wire(hud, 3);
        var taskInfo = new GameObject("CollectSlot").AddComponent<UICollectTaskInfo>();
        Wire(taskInfo, 1);
        hud.ProgressPanel.CollectSlotTemplate = taskInfo.gameObject;
        // The boot reads the saves before any level loads (the A/B record lives there).
        StorageController.Instance.ReadAll();
        if (edit == null)
            LevelLoadController.LoadLevel(1);
        else
        {
            // A level changed before it starts, through the same LoadLevel(FieldData) the
            // creator uses.
            var fd = LevelLoadController.GetFieldData(1);
            edit(fd);
            LevelLoadController.LoadLevel(fd);
        }
        Host.RunFrames(120);
    }

    /// <summary>
    /// A scene prefab's references: each unset component field gets a child carrying that
    /// component (wired the same way, to a depth), each array an empty one.
    /// </summary>
    private static void Wire(Component c, int depth)
    {
        for (var t = c.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.GetValue(c) != null || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
                    continue;
                if (f.FieldType.IsArray)
                    f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (f.FieldType == typeof(GameObject))
                    f.SetValue(c, new GameObject(f.Name));
                else if (depth > 0 && typeof(Component).IsAssignableFrom(f.FieldType))
                {
                    var type = f.FieldType.IsAbstract ? f.FieldType.Assembly.GetTypes().FirstOrDefault(k => !k.IsAbstract && f.FieldType.IsAssignableFrom(k)) : f.FieldType;
                    if (type == null)
                        continue;
                    var child = new GameObject(f.Name);
                    child.transform.SetParent(c.transform);
                    var v = type == typeof(Transform) ? child.transform : child.AddComponent(type);
                    f.SetValue(c, v);
                    Wire(v, depth - 1);
                }
            }
    }

    /// <summary>
    /// The scene's PoolManager with its prefabs: a prototype per field (eight per list, a chip
    /// prototype carrying its Chip with the index as id), kept under an inactive root as assets.
    /// </summary>
    private static void Pools()
    {
        var assets = new GameObject("Prefabs");
        assets.SetActive(false);
        var pm = new GameObject("PoolManager");
        pm.SetActive(false);
        var manager = pm.AddComponent<PoolManager>();
        foreach (var f in typeof(PoolManager).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        {
            bool list = f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>);
            var type = list ? f.FieldType.GetGenericArguments()[0] : f.FieldType;
            if (!typeof(Component).IsAssignableFrom(type) || type == typeof(Transform) || f.Name.Contains("_Pool"))
                continue;
            if (type.IsAbstract)
                type = type.Assembly.GetTypes().First(k => !k.IsAbstract && type.IsAssignableFrom(k));
            var value = list ? (System.Collections.IList)Activator.CreateInstance(f.FieldType) : null;
            for (int i = 0; i < (list ? 8 : 1); i++)
            {
                var proto = new GameObject(f.Name + i);
                proto.transform.SetParent(assets.transform);
                if (typeof(ChipBehaviour).IsAssignableFrom(type))
                    proto.AddComponent<Chip>().id = i;
                var c = proto.AddComponent(type);
                Wire(c, 1);
                if (list) value.Add(c); else f.SetValue(manager, c);
            }
            if (list)
                f.SetValue(manager, value);
        }
        pm.SetActive(true);
    }

    [Fact]
    public void TapOnAGroupPlaysAMove()
    {
        StartLevel1();
        var logic = SessionAssistant.logic;
        Assert.Equal(20, SessionAssistant.MovesCount);
        var slot = FieldAssistant.main.GetSlot(0, 0);
        Assert.Equal(0, slot.GetChip().id);
        var way = slot.FindWayForSlot();
        Assert.NotNull(way);
        slot.GetComponent<SlotForChip>().OnClick();
        Host.RunFrames(300);
        Assert.Equal(19, SessionAssistant.MovesCount);
        // The group's chips went to the goal; the columns fell and refilled.
        Assert.All(FieldAssistant.main.allSlots, s => Assert.NotNull(s.GetChip()));
        Assert.Equal(way.Count, logic.GetTask(0).Collected);
        Assert.False(logic.IsFinished);
    }

    /// <summary>
    /// Taps the first slot that makes a group (of the goal's colour when one does), then lets
    /// the move settle; false when no group is left.
    /// </summary>
    private static bool PlayMove(int colour)
    {
        var slots = FieldAssistant.main.allSlots.Where(s => s.GetChip() && s.FindWayForSlot() != null).ToList();
        var slot = slots.FirstOrDefault(s => s.GetChip().id == colour) ?? slots.FirstOrDefault();
        if (slot == null)
            return false;
        slot.GetComponent<SlotForChip>().OnClick();
        Host.RunFrames(240);
        return true;
    }

    /// <summary>
    /// The goal (here five of colour 0) collected by one move: the level completes, finishes
    /// and input locks for the finish (which goes on to the match-3 windows).
    /// </summary>
    [Fact]
    public void CollectingTheGoalWinsTheLevel()
    {
        StartLevel1(fd =>
        {
            FiveOfColour0(fd);
            fd.collectChip1.count = 5;
        });
        var logic = SessionAssistant.logic;
        FieldAssistant.main.GetSlot(0, 0).GetComponent<SlotForChip>().OnClick();
        Host.RunFrames(1200);
        Assert.True(logic.IsComplete);
        Assert.True(logic.IsFinished);
        Assert.False(logic.IsFailed);
        Assert.True(ControlAssistant.IsInputLocked);
        // The finish saved the progress.
        Assert.True(File.Exists(Application.persistentDataPath + "/data.json"));
        Assert.False(SessionAssistant.IsPlaying);
    }

    /// <summary>
    /// The last move spent without the goal: input locks, the fail is counted and the session
    /// pauses for the out-of-moves window.
    /// </summary>
    [Fact]
    public void LastMoveWithoutTheGoalLosesTheLevel()
    {
        StartLevel1();
        var logic = SessionAssistant.logic;
        SessionAssistant.MovesCount = 1;
        Assert.True(PlayMove(1));
        Host.RunFrames(600);
        Assert.Equal(0, SessionAssistant.MovesCount);
        Assert.False(logic.IsComplete);
        Assert.Equal(1, logic.FailsCount);
        Assert.True(ControlAssistant.IsInputLocked);
        Assert.False(SessionAssistant.IsPlaying);
    }

    /// <summary>
    /// The bottom row's four and the one above them all of colour 0: a group of five.
    /// </summary>
    private static void FiveOfColour0(Match3Level.FieldData fd)
    {
        for (int x = 0; x < 4; x++)
            fd.GetCell(x, 4).color = 0;
        fd.GetCell(0, 3).color = 0;
        fd.GetCell(1, 3).color = 2;
    }

    /// <summary>
    /// A group of five (the bottom row's four and the one above, all of colour 0) collapses into a
    /// bomb on the tapped slot; the bomb tapped next blasts and spends a move of its own.
    /// </summary>
    [Fact]
    public void BigGroupMakesABombThatBlasts()
    {
        StartLevel1(FiveOfColour0);
        var slot = FieldAssistant.main.GetSlot(0, 0);
        Assert.Equal(5, slot.FindWayForSlot().Count);
        slot.GetComponent<SlotForChip>().OnClick();
        Host.RunFrames(300);
        var bomb = slot.GetChip();
        Assert.NotEqual(Chip.PowerupType.Empty, bomb.powerup);
        Assert.Single(FieldAssistant.main.allBombs.Distinct());
        Assert.Equal(19, SessionAssistant.MovesCount);
        Assert.Equal(5, SessionAssistant.logic.GetTask(0).Collected);

        slot.GetComponent<SlotForChip>().OnClick();
        Host.RunFrames(600);
        Assert.Equal(18, SessionAssistant.MovesCount);
        Assert.Empty(FieldAssistant.main.allBombs);
        Assert.All(FieldAssistant.main.allSlots, s => Assert.NotNull(s.GetChip()));
    }

    /// <summary>
    /// The mole booster, selected and then tapped on a chip, clears every chip of that colour
    /// (counted for the goal) without spending a move, and is deselected.
    /// </summary>
    [Fact]
    public void MoleBoosterClearsAColourWithoutAMove()
    {
        StartLevel1();
        var logic = SessionAssistant.logic;
        var slot = FieldAssistant.main.GetSlot(0, 0);
        int zeros = FieldAssistant.main.allSlots.Count(s => s.GetChip().id == 0);
        logic.SelectBooster(BoosterType.Mole);
        slot.GetComponent<SlotForChip>().OnClick();
        Host.RunFrames(600);
        Assert.Equal(20, SessionAssistant.MovesCount);
        Assert.Equal(zeros, logic.GetTask(0).Collected);
        Assert.False(logic.IsBoosterSelected(BoosterType.Mole));
        Assert.False(ControlAssistant.IsInputLocked);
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
        StartLevel1(fd => fd.GetCell(1, 4).locks = power);
        var locked = FieldAssistant.main.GetSlot(1, 0);
        var chip = locked.GetChip();
        Assert.Equal(power, locked.GetLock().power);
        locked.GetComponent<SlotForChip>().OnClick();
        Host.RunFrames(120);
        Assert.Equal(20, SessionAssistant.MovesCount);

        var start = FieldAssistant.main.GetSlot(0, 0);
        Assert.Contains(locked, start.FindWayForSlot());
        start.GetComponent<SlotForChip>().OnClick();
        Host.RunFrames(300);
        Assert.Equal(19, SessionAssistant.MovesCount);
        Assert.Same(chip, locked.GetChip());
        if (power == 1)
        {
            Assert.Null(locked.GetLock());
            Assert.False(chip.lockGravity);
        }
        else
            Assert.Equal(1, locked.GetLock().power);
    }

    /// <summary>
    /// A chip with no neighbour of its colour (the level fixes its row, and the first fill never
    /// repeats a lower neighbour) forms no group: the tap leaves it and the moves alone.
    /// </summary>
    [Fact]
    public void LoneChipMakesNoMove()
    {
        StartLevel1();
        var slot = FieldAssistant.main.GetSlot(2, 1);
        var chip = slot.GetChip();
        Assert.Null(slot.FindWayForSlot());
        slot.GetComponent<SlotForChip>().OnClick();
        Host.RunFrames(120);
        Assert.Equal(20, SessionAssistant.MovesCount);
        Assert.Same(chip, slot.GetChip());
    }
}
