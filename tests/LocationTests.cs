using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core;
using UnityEngine;
using Xunit;

public class LocationTests
{
    /// <summary>
    /// The farm's buildings come from buildings.xml; loading the location links each to its scene
    /// object, which shows the default skin, and a quest's progress step shows the progress skin.
    /// </summary>
    [Fact]
    public void BuildingsLinkToTheSceneAndProgressTheirSkin()
    {
        GameObject[] skins;
        Building bridge = LoadBridge(out skins);
        Assert.Equal(Building.State.Default, bridge.CurrentState);
        Assert.True(skins[0].activeSelf);
        Assert.False(skins[1].activeSelf);

        GameController.Instance.Locations.ProgressBuilding("L1_Bridge", "L1_Bridge_Repairing");
        Assert.Equal(Building.State.Progress, bridge.CurrentState);
        Assert.False(skins[0].activeSelf);
        Assert.True(skins[1].activeSelf);

        GameController.Instance.Locations.ProgressLastSkinBuilding("L1_Bridge");
        Assert.Equal("L1_Bridge_Repaired", bridge.CurrentSkin);
        Assert.True(skins[2].activeSelf);
        Assert.False(skins[1].activeSelf);
        Done();
    }

    /// <summary>
    /// A progressed building is saved (state, skin and purchased skins); a new location controller
    /// gets it back from the save and shows the saved skin once the location loads.
    /// </summary>
    [Fact]
    public void ProgressedBuildingIsSavedAndRestored()
    {
        GameObject[] skins;
        Building bridge = LoadBridge(out skins);
        GameController.Instance.Locations.ProgressBuilding("L1_Bridge", "L1_Bridge_Repaired");
        bridge.MakeCustomizeable();
        bridge.SetPurchased("L1_Bridge_Stone");
        bridge.ChangeCustomizeSkin("L1_Bridge_Stone");
        var data = new BuildingData();
        data.Update();
        Assert.Single(data.buildings);

        GameController.Instance.Locations = new LocationController();
        data.Apply();
        Building restored = GameController.Instance.Locations.GetBuildingByName("L1_Bridge");
        Assert.Equal(Building.State.Customizeable, restored.CurrentState);
        Assert.Equal("L1_Bridge_Stone", restored.CurrentSkin);
        Assert.True(restored.SkinOptions["L1_Bridge_Stone"].Purchased);
        Assert.False(restored.SkinOptions["L1_Bridge_Wood"].Purchased);
        Assert.True(GameController.Instance.Locations.GetBuildingByName("L1_Signboard").IsDefaultState());
        GameController.Instance.Locations.LoadLocationAssets();
        Assert.True(skins[4].activeSelf && !skins[2].activeSelf);
        Done();
    }

    /// <summary>
    /// A location's shadow fades its sprites to the shadow colour over its time and back to white.
    /// </summary>
    [Fact]
    public void LocationShadowFadesInAndOut()
    {
        Host.Reset();
        var locations = new LocationController();
        var go = new GameObject("Forest");
        go.SetActive(false);
        var shadow = go.AddComponent<LocationShadows>();
        shadow.locationName = "Forest";
        shadow.timeOfChange = 0.5f;
        shadow.parentsToNotShadow = new Transform[0];
        var sprite = new GameObject("tree").AddComponent<SpriteRenderer>();
        sprite.transform.SetParent(go.transform);
        go.SetActive(true);
        locations.AddLocationShadow(shadow);

        locations.ChangeLocationShadow("Forest", true);
        Host.RunFrames(10);
        Assert.True(sprite.color.r < 1f && sprite.color.r > shadow.shadowColor.r);
        Host.RunFrames(30);
        Assert.Equal(shadow.shadowColor.r, sprite.color.r, 3);
        locations.ChangeLocationShadow("Meadow", false);
        Host.RunFrames(40);
        Assert.Equal(shadow.shadowColor.r, sprite.color.r, 3);
        locations.ChangeLocationShadow("Forest", false);
        Host.RunFrames(40);
        Assert.Equal(Color.white, sprite.color);
        Done();
    }

    /// <summary>
    /// A progress step pops the building through its transition object and shows the built look of
    /// the new skin; a customization change with no transition does not pop.
    /// </summary>
    [Fact]
    public void ProgressStepPlaysTheBuildingsTransition()
    {
        GameObject[] skins;
        Building bridge = LoadBridge(out skins);
        var look = skins[1].AddComponent<BuildingSkinGameObject>();
        look.goBuildingState = new GameObject("scaffold");
        look.goBuildState = new GameObject("done");
        var transition = new GameObject("pop").AddComponent<BuildingTweenTransition>();
        bridge.Object.goTransitions = new[] { transition.gameObject };

        GameController.Instance.Locations.ProgressBuilding("L1_Bridge", "L1_Bridge_Repairing");
        Assert.True(look.goBuildState.activeSelf);
        Assert.False(look.goBuildingState.activeSelf);
        Host.RunFrames(8);
        Assert.True(transition.transform.localScale.x > 1.01f);
        Host.RunFrames(30);
        Assert.Equal(1f, transition.transform.localScale.x, 3);

        bridge.MakeCustomizeable();
        bridge.ChangeCustomizeSkin("L1_Bridge_Wood");
        Host.RunFrames(8);
        Assert.Equal(1f, transition.transform.localScale.x, 3);
        Assert.True(skins[3].activeSelf);
        Done();
    }

    /// <summary>
    /// A customization skin is bought with coins only when they suffice, and only a bought skin can
    /// be put on; the free customization puts its skin on at no cost.
    /// </summary>
    [Fact]
    public void CustomizationSkinsAreBoughtWithCoins()
    {
        GameObject[] skins;
        Building bridge = LoadBridge(out skins);
        string persistent = Host.PersistentPath;
        Host.PersistentPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "garden-" + System.Guid.NewGuid().ToString("N"));
        ForgetStorage();
        try
        {
            BuySkins(bridge, skins);
        }
        finally
        {
            Done();
            System.IO.Directory.Delete(Host.PersistentPath, true);
            Host.PersistentPath = persistent;
        }
    }

    private static void BuySkins(Building bridge, GameObject[] skins)
    {
        GameController.Instance.GetUserProgress();
        BuildingSkinOption stone = bridge.SkinOptions["L1_Bridge_Stone"];
        Assert.False(bridge.BuyCustomiazation(stone));
        bridge.MakeCustomizeable();
        int coins = StorageController.Instance.Progress.GetCurrency(SoftCurrencyType.Coins);
        if (coins >= stone.Price)
            Assert.True(GameController.Instance.TrySpendCoins(coins - stone.Price + 1));
        Assert.False(bridge.BuyCustomiazation(stone));
        Assert.False(stone.Purchased);
        Assert.False(bridge.TryUpdateCustomization(stone));

        GameController.Instance.AddCurrency(stone.Price, SoftCurrencyType.Coins);
        coins = StorageController.Instance.Progress.GetCurrency(SoftCurrencyType.Coins);
        Assert.True(bridge.BuyCustomiazation(stone));
        Assert.Equal(1, Achievements.Instance.GetOrCreateAchievement(AchievementId.SetCustomisedObjects).Progress);
        Assert.Equal(coins - stone.Price, StorageController.Instance.Progress.GetCurrency(SoftCurrencyType.Coins));
        Assert.True(bridge.TryUpdateCustomization(stone));
        Assert.True(skins[4].activeSelf);

        bridge.GetFreeCustomization(bridge.SkinOptions["L1_Bridge_Wood"]);
        Assert.True(bridge.SkinOptions["L1_Bridge_Wood"].Purchased);
        Assert.Equal("L1_Bridge_Wood", bridge.CurrentSkin);
        Assert.True(skins[3].activeSelf && !skins[4].activeSelf);
    }

    /// <summary>
    /// Loading the location reads the save through the process-wide storage holder, which keeps the
    /// save folder it was made with: the tests here end without one, so that a later test with a
    /// save folder of its own gets a holder of its own.
    /// </summary>
    private static void Done()
    {
        Host.Reset();
        ForgetStorage();
    }

    private static void ForgetStorage()
    {
        typeof(GlobalStorageController).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
    }

    private static Building LoadBridge(out GameObject[] skins)
    {
        Host.Reset();
        GameController.Instance.Locations = new LocationController();
        var bridgeObject = new GameObject("L1_Bridge").AddComponent<BuildingGameObject>();
        skins = new[] { new GameObject("L1_Bridge_Broken"), new GameObject("L1_Bridge_Repairing"), new GameObject("L1_Bridge_Repaired"), new GameObject("L1_Bridge_Wood"), new GameObject("L1_Bridge_Stone") };
        foreach (var skin in skins)
            skin.transform.SetParent(bridgeObject.transform);
        bridgeObject.FillData();
        bridgeObject.goTransitions = new GameObject[0];
        GameController.Instance.Locations.LoadLocationAssets();
        Building bridge = GameController.Instance.Locations.GetBuildingByName("L1_Bridge");
        Assert.Same(bridgeObject, bridge.Object);
        return bridge;
    }
}

public class WalkingTests
{
    /// <summary>
    /// A character walks the waypoint graph: from the point nearest it along the linked points to
    /// the one nearest the target, then on to the target, where it turns to the asked direction.
    /// </summary>
    [Fact]
    public void CharacterWalksAlongLinkedWaypoints()
    {
        var mover = Walker();
        bool started = false;
        mover.OnMovingStart += () => started = true;

        mover.MoveToTarget(new Vector3(5f, 0f, 5.5f), 10f, 2, false);
        Assert.True(started);
        Assert.Equal(3, mover.Path.Count);
        Host.RunFrames(20);
        Assert.True(mover.IsMoving);
        Assert.Equal(0f, mover.transform.position.z, 3);
        Assert.InRange(mover.transform.position.x, 0.5f, 4.9f);
        Host.RunFrames(60);
        Assert.False(mover.IsMoving);
        Assert.Equal(new Vector3(5f, 0f, 5.5f), mover.transform.position);
        Assert.Equal(90f, mover.transform.eulerAngles.y, 2);
        Host.Reset();
    }

    /// <summary>
    /// A target whose nearest point is not joined to the character's, or a named target that is
    /// not in the scene, gives OnCantFindPath and no walk; ignoring waypoints walks straight.
    /// </summary>
    [Fact]
    public void UnreachableTargetsReportNoPath()
    {
        var mover = Walker();
        int failures = 0;
        mover.OnCantFindPath += () => failures++;
        new GameObject("Island").AddComponent<Waypoint>().transform.position = new Vector3(-20f, 0f, 0f);

        mover.MoveToTarget(new Vector3(-20f, 0f, 1f), 10f, -1, false);
        mover.MoveToTarget("NoSuchPlace", 10f, -1, false);
        Assert.Equal(2, failures);
        Assert.False(mover.IsMoving);

        mover.MoveToTarget(new Vector3(-3f, 0f, 4f), 10f, -1, true);
        Host.RunFrames(15);
        Assert.Equal(-0.6f * mover.transform.position.z / 0.8f, mover.transform.position.x, 3);
        Host.RunFrames(30);
        Assert.Equal(new Vector3(-3f, 0f, 4f), mover.transform.position);
        Host.Reset();
    }

    /// <summary>
    /// Three linked points A(0,0,0) - B(5,0,0) - C(5,0,5) and a character standing at A.
    /// </summary>
    private static MovementController Walker()
    {
        Host.Reset();
        var a = Point("A", Vector3.zero);
        var b = Point("B", new Vector3(5f, 0f, 0f));
        var c = Point("C", new Vector3(5f, 0f, 5f));
        a.links = new[] { b };
        b.links = new[] { a, c };
        c.links = new[] { b };
        var mover = new GameObject("Farmer").AddComponent<MovementController>();
        Host.RunFrames(1);
        return mover;
    }

    private static Waypoint Point(string name, Vector3 position)
    {
        var point = new GameObject(name).AddComponent<Waypoint>();
        point.transform.position = position;
        return point;
    }
}

public class BusinessTests
{
    /// <summary>
    /// A built daily business takes its action maxCount times a day; the next day it is ready again.
    /// </summary>
    [Fact]
    public void DailyBusinessCountsItsUsesPerDay()
    {
        Host.Reset();
        var business = new Business.DailyActionBusiness();
        business.Init("Bakery", 1, 100, 2, Business.BusinessItem.BuildType.Small, Business.BusinessItem.State.Available, SoftCurrencyType.Coins, Business.BusinessItem.Type.Food);
        Assert.False(business.Ready());
        business.state = Business.BusinessItem.State.Built;
        Assert.Equal("2/2", business.GetCloudInfo());
        business.CloudAction();
        business.Action();
        business.Action();
        Assert.False(business.Ready());
        Assert.Equal("0/2", business.GetCloudInfo());

        business.day--;
        Assert.True(business.Ready());
        Assert.Equal("2/2", business.GetCloudInfo());
        Host.Reset();
    }
}

public class CameraTests
{
    /// <summary>
    /// Aiming at a building eases the camera toward its icon point, kept inside the visible rect;
    /// a zoom eases the camera size to the default size over the factor.
    /// </summary>
    [Fact]
    public void CameraEasesToABuildingAndZooms()
    {
        var camera = GardenCamera();
        camera.ZoomCameraImmediately(2f);
        Assert.Equal(5f, camera.MainCamera.orthographicSize, 3);

        var mill = new GameObject("Mill").AddComponent<BuildingGameObject>();
        mill.iconAttachPoint = new GameObject("icon").transform;
        mill.iconAttachPoint.position = new Vector3(10f, 8f, 3f);
        var farAway = new GameObject("Far").AddComponent<BuildingGameObject>();
        farAway.iconAttachPoint = new GameObject("icon").transform;
        farAway.iconAttachPoint.position = new Vector3(100f, 0f, 0f);

        mill.AimCamera();
        Host.RunFrames(10);
        Assert.True(camera.IsMovingToTarget);
        Assert.InRange(camera.transform.position.x, 1f, 9.9f);
        Host.RunFrames(200);
        Assert.Equal(10f, camera.transform.position.x, 1);
        Assert.Equal(8f, camera.transform.position.y, 1);

        farAway.AimCamera();
        camera.ZoomCamera(1f);
        Host.RunFrames(300);
        Assert.Equal(10f, camera.MainCamera.orthographicSize, 1);
        Assert.True(camera.transform.position.x <= 50f - 10f * Screen.width / Screen.height + 0.1f);
        Host.Reset();
    }

    /// <summary>
    /// Dragging with the mouse pans the camera the other way; on a phone two fingers moving apart
    /// zoom in (a smaller size).
    /// </summary>
    [Fact]
    public void DragPansAndPinchZooms()
    {
        var camera = GardenCamera();
        Host.SetMouse(new Vector2(100f, 100f));
        Host.SetMouseButton(0, true);
        Host.RunFrames(1);
        Host.SetMouse(new Vector2(300f, 100f));
        Host.RunFrames(60);
        Assert.True(camera.transform.position.x < -1f);
        Assert.Equal(0f, camera.transform.position.y, 2);
        Host.SetMouseButton(0, false);

        Host.Platform = RuntimePlatform.Android;
        try
        {
            float size = camera.MainCamera.orthographicSize;
            Host.Touch(0, new Vector2(200f, 200f));
            Host.Touch(1, new Vector2(300f, 200f));
            Host.RunFrames(2);
            Host.Touch(0, new Vector2(150f, 200f));
            Host.Touch(1, new Vector2(350f, 200f));
            Host.RunFrames(2);
            Assert.True(camera.MainCamera.orthographicSize < size);
        }
        finally
        {
            Host.Platform = RuntimePlatform.LinuxPlayer;
            Host.Reset();
        }
    }

    /// <summary>
    /// The garden camera at the origin, size 10, in a 100 by 100 visible rect.
    /// </summary>
    private static CameraController GardenCamera()
    {
        Host.Reset();
        var cameraObject = new GameObject("Camera");
        cameraObject.AddComponent<Camera>();
        var camera = cameraObject.AddComponent<CameraController>();
        camera.inputController = new GameObject("Input").AddComponent<KeyboardInputController>();
        camera.defaultLerpValue = 5f;
        camera.epsilon = 0.01f;
        camera.minOrthographicSize = camera.minOrthographicSizeTouch = 2f;
        camera.maxOrthographicSize = camera.maxOrthographicSizeTouch = 20f;
        camera.defaultOrthographicSize = camera.initialOrthographicSize = 10f;
        Host.RunFrames(1);
        camera.cameraVisibleRect = new Rect(-50f, -50f, 100f, 100f);
        camera.ZoomCameraImmediately(1f);
        return camera;
    }
}

public class JournalTests
{
    /// <summary>
    /// The journal reads its sections from journal.xml; a won hidden-element level unlocks a random
    /// locked fragment each time until none is left; unlocks by id are kept.
    /// </summary>
    [Fact]
    public void JournalUnlocksFragmentsUntilNoneIsLeft()
    {
        Host.Reset();
        var journal = new JournalController();
        Assert.True(journal.ReadXml());
        Assert.Equal(new[] { "story_farm" }, journal.GetUnlockedStoryPhotos().Select(x => x.Id));

        var unlocked = new HashSet<string>();
        for (int i = 0; i < 3; i++)
        {
            var fragment = journal.GetRandomPhotoFragment();
            if (fragment == null)
                break;
            Assert.Equal("old_farm", fragment.HistoricalPhotoId);
            journal.UnlockPhotoFragment(fragment);
            Assert.True(unlocked.Add(fragment.Id));
        }
        Assert.Equal(2, unlocked.Count);
        Assert.Null(journal.GetRandomPhotoFragment());

        journal.UnlockStoryPhoto("story_bridge");
        journal.UnlockAnimalArea("chicken_coop");
        journal.UnlockJournalFriend("nobody");
        Assert.Equal(2, journal.GetUnlockedStoryPhotos().Count());
        Assert.True(journal.GetAllJournalAnimalAreas().Single().Unlocked);
        Assert.Equal(3, journal.GetAllJournalAnimalAreas().Single().MaxLevels);
        Assert.False(journal.GetAllJournalFriends().Single().Unlocked);
        Host.Reset();
    }
}
