using System.IO;
using System.Linq;
using Match3Engine;
using UnityEngine;
using Xunit;

/// <summary>
/// The level creator as the editor runs it (examples/LevelCreator): a level opened from
/// src/StreamingAssets, tools applied by taps, the level saved there (and put back afterwards).
/// </summary>
public class LevelCreatorTests
{
    [Fact]
    public void EditsReachTheSavedLevel()
    {
        var kept = Directory.GetFiles(Application.streamingAssetsPath).ToDictionary(f => f, File.ReadAllBytes);
        try
        {
            LevelCreator.Open(1);
            LevelCreator.TapTool("Tomato");
            LevelCreator.TapSlot(0, 0);
            LevelCreator.TapTool("Slot");
            LevelCreator.TapSlot(1, 1);
            LevelCreator.Save();

            // Rows are stored top down: the field's row 0 is the level's last line.
            var level = LevelLoadController.GetCreatorFieldData(1, "");
            Assert.Equal((int) Match3Engine.Constants.SimpleChipType.Tomato, level.GetCell(0, 4).color);
            Assert.False(level.GetCell(1, 3).exists);
            // A cell left alone keeps its chip.
            Assert.Equal(0, level.GetCell(1, 4).color);

            // Reopened, the cell switched off is switched on again; a tap beside the field hits nothing.
            LevelCreator.Open(1);
            LevelCreator.TapTool("Slot");
            LevelCreator.TapSlot(1, 1);
            LevelCreator.TapSlot(9, 9);
            LevelCreator.Save();

            level = LevelLoadController.GetCreatorFieldData(1, "");
            Assert.True(level.GetCell(1, 3).exists);
            Assert.Equal((int) Match3Engine.Constants.SimpleChipType.Tomato, level.GetCell(0, 4).color);
        }
        finally
        {
            foreach (var file in kept)
                File.WriteAllBytes(file.Key, file.Value);
        }
    }
}
