using UnityEngine;
using Xunit;

public class GardenTests
{
    /// <summary>
    /// A move skin shows its children from their start positions and walks them to their end
    /// positions over its tween; hiding puts them back and hides them.
    /// </summary>
    [Fact]
    public void MoveSkinWalksChildrenToTheirPlaces()
    {
        Host.Reset();
        var skin = new GameObject("L1_Bridge_Final").AddComponent<BuildingSkinMoveChildItem>();
        var child = new GameObject("plank");
        child.transform.SetParent(skin.transform);
        skin.duration = 0.5f;
        skin.movementType = MovementType.FromInitialPosition;
        skin.childItems = new[]
        {
            new BuildingChildItems.ChildMoveItem { child = child, startPosition = new Vector3(0, 5, 0), endPosition = Vector3.zero, duration = 0.5f }
        };

        skin.SetSkin(true, BuildingTransitionType.Progress);
        Assert.Equal(5f, child.transform.localPosition.y, 3);
        Host.RunFrames(15);
        float midway = child.transform.localPosition.y;
        Assert.InRange(midway, 0.01f, 4.99f);
        Host.RunFrames(30);
        Assert.Equal(0f, child.transform.localPosition.y, 3);
        Assert.True(skin.gameObject.activeSelf);

        skin.SetSkin(false);
        Assert.Equal(5f, child.transform.localPosition.y, 3);
        Assert.False(child.activeSelf);
        Host.Reset();
    }

    /// <summary>
    /// A skin with children triggers its instantiators (one copy per trigger) and hands the
    /// transition to each child item.
    /// </summary>
    [Fact]
    public void SkinWithChildsPlacesPrefabsAndForwardsToChildren()
    {
        Host.Reset();
        var skin = new GameObject("Barn_Red").AddComponent<BuildingSkinWithChildsComponent>();
        var prefab = new GameObject("hay");
        var array = skin.gameObject.AddComponent<InstantiateComponentsArray>();
        array.objects = new[] { new InstantiateComponentsArray.InstantiateComponent { prefab = prefab, parent = skin.transform } };
        var part = new GameObject("door");
        var childItem = new GameObject("doors").AddComponent<BuildingSkinChildItem>();
        childItem.childs = new[] { part };
        skin.buildingSkinChildItems = new BuildingSkinComponent[] { childItem };

        skin.SetSkin(false, BuildingTransitionType.FreeCustomization);
        Assert.Equal(1, skin.transform.childCount);
        Assert.False(part.activeSelf);
        skin.SetSkin(true, BuildingTransitionType.FreeCustomization);
        Assert.Equal(2, skin.transform.childCount);
        Assert.True(part.activeSelf);
        Host.Reset();
    }

    /// <summary>
    /// Each transition checks its own bit of a component's animation flags: Progress bit 2,
    /// MakeCustomizable bit 8, and None the set bit 1.
    /// </summary>
    [Fact]
    public void TransitionFlagsMatchTheirBits()
    {
        var flags = BuildingSkinComponent.BuildingTransitionAnimationType.Progress | BuildingSkinComponent.BuildingTransitionAnimationType.MakeCustomizable;
        Assert.True(BuildingSkinComponent.HasFlag(flags, BuildingTransitionType.Progress));
        Assert.True(BuildingSkinComponent.HasFlag(flags, BuildingTransitionType.MakeCustomizable));
        Assert.False(BuildingSkinComponent.HasFlag(flags, BuildingTransitionType.None));
        Assert.False(BuildingSkinComponent.HasFlag(flags, BuildingTransitionType.FreeCustomization));
        Assert.True(BuildingSkinComponent.HasFlag(BuildingSkinComponent.BuildingTransitionAnimationType.None, BuildingTransitionType.None));
        Assert.True(BuildingSkinComponent.HasFlag(BuildingSkinComponent.BuildingTransitionAnimationType.InCustomize, BuildingTransitionType.InCustomize));
    }

    /// <summary>
    /// A tap squashes the building through its BuildingAnimation and restores it; a second tap
    /// while it plays is ignored.
    /// </summary>
    [Fact]
    public void TappedBuildingSquashesAndComesBack()
    {
        Host.Reset();
        var go = new GameObject("Mill");
        var root = new GameObject("root");
        root.transform.SetParent(go.transform);
        var tween = go.AddComponent<DefaultBuildingTweenAnimation>();
        tween.animRoot = root.transform;
        BuildingAnimation animation = tween;
        Host.RunFrames(1);

        animation.AnimateClick();
        Host.RunFrames(9);
        Assert.True(root.transform.localScale.y < 1f);
        animation.AnimateClick();
        Host.RunFrames(30);
        Assert.Equal(1f, root.transform.localScale.y, 3);
        Host.Reset();
    }

    /// <summary>
    /// The garden camera's keyboard input: arrows set the move flags and the scroll wheel zooms.
    /// </summary>
    [Fact]
    public void KeyboardFeedsCameraFlags()
    {
        Host.Reset();
        BaseInputController input = new GameObject("Input").AddComponent<KeyboardInputController>();
        Host.SetKey(KeyCode.UpArrow, true);
        Host.SetAxis("Mouse ScrollWheel", 0.5f);
        Host.RunFrames(1);
        Assert.True(input.MovingUp);
        Assert.False(input.MovingDown);
        Assert.True(input.ZoomIn);
        Assert.False(input.ZoomOut);
        Host.SetKey(KeyCode.UpArrow, false);
        Host.SetAxis("Mouse ScrollWheel", -0.5f);
        Host.RunFrames(1);
        Assert.False(input.MovingUp);
        Assert.True(input.ZoomOut);
        Host.Reset();
    }

    /// <summary>
    /// Choosing a pet marks its tab active and the others idle.
    /// </summary>
    [Fact]
    public void PetsContainerActivatesTheChosenPet()
    {
        Host.Reset();
        var container = new GameObject("Pets").AddComponent<UIPetsContainer>();
        var chicko = Pet("Chicko");
        var horse = Pet("Horse");
        container.pets = new[] { chicko, horse };

        container.UpdateContainer(horse);
        Assert.True(horse.activeState.activeSelf);
        Assert.False(horse.inactiveState.activeSelf);
        Assert.False(chicko.activeState.activeSelf);
        Assert.True(chicko.inactiveState.activeSelf);
        Host.Reset();
    }

    private static UIPetsItem Pet(string name)
    {
        var item = new GameObject(name).AddComponent<UIPetsItem>();
        item.activeState = new GameObject("on");
        item.inactiveState = new GameObject("off");
        return item;
    }
}
