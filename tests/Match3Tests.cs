using System.IO;
using System.Linq;
using Match3Engine;
using Match3Level;
using UnityEngine;
using Xunit;

public class Match3Tests
{
    private static T LoadXml<T>(string resource)
    {
        var asset = Resources.Load<TextAsset>(resource);
        Assert.NotNull(asset);
        return new LevelLoaderXML(new MemoryStream(asset.bytes)).Load<T>();
    }

    /// <summary>
    /// Level 1 as the game reads it (Resources/Levels/st001.xml through LevelLoaderXML): its grid,
    /// chip set and colour goal; the field made from it holds the fixed colours where the level
    /// places them (rows are stored top-down, the field counts from the bottom), random colours
    /// of the chip set elsewhere, and -1 where no cell exists.
    /// </summary>
    [Fact]
    public void LevelLoadsIntoAFieldOfChips()
    {
        Host.Reset();
        var fd = LoadXml<LevelData>("Levels/st001").levelData;
        Assert.Equal(5, fd.width);
        Assert.Equal(5, fd.height);
        Assert.Equal(0, fd.collectChip1.colorId);
        Assert.Equal(10, fd.collectChip1.count);

        ChipSet.Initialize(fd);
        var field = new Field(fd.width, fd.height);
        for (int x = 0; x < field.width; x++)
        {
            for (int y = 0; y < field.height; y++)
            {
                var cell = fd.GetCell(x, field.height - y - 1);
                field.slots[x, y] = cell.exists;
                // As FieldAssistant.GenerateChips stores them: a colour as id + 1, random as 0.
                field.chips[x, y] = !cell.exists ? -1 : cell.color >= 0 ? cell.color + 1 : 0;
            }
        }
        field.FirstChipGeneration();

        Assert.Equal(new[] { 0, 0, 1, 1 }, Enumerable.Range(0, 4).Select(x => field.GetChip(x, 0)));
        Assert.Equal(-1, field.GetChip(4, 0));
        Assert.False(field.GetSlot(4, 0));
        Assert.Equal(2, field.GetChip(0, 1));
        Assert.Equal(3, field.GetChip(1, 1));
        for (int x = 0; x < 5; x++)
            for (int y = 2; y < 5; y++)
                Assert.InRange(field.GetChip(x, y), 0, 3);
    }

    /// <summary>
    /// The balance file gives level 1 its moves and reward; timer bombs match their colour.
    /// </summary>
    [Fact]
    public void BalanceAndChipKinds()
    {
        Host.Reset();
        var balance = LoadXml<LevelsBalance>("Levels/Match3Levels");
        var level = balance.groups.Single(g => g.type == Match2Type.Default).levels.Single(l => l.file == "st001");
        Assert.Equal(20, level.movesLimit);
        Assert.Equal(50, level.levelReward);

        Assert.True(Utils.IsStandardTile(3));
        Assert.True(Utils.IsTimerTile((int)Match3Engine.Constants.ChipType.TimerBomb3));
        Assert.False(Utils.IsStandardTile((int)Match3Engine.Constants.ChipType.Acorn));
        Assert.True(((int)Match3Engine.Constants.ChipType.Toy_2).IsToy());
        Assert.Equal(Side.Top, Utils.straightSides[0]);
        Assert.Equal(-1, Utils.SideOffsetX(Side.BottomLeft));
        Assert.Equal(-1, Utils.SideOffsetY(Side.BottomLeft));
    }
}
