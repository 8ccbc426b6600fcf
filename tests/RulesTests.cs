/*
 * Checks the rules without the UI: pieces built from a map, moves into free cells, the winning
 * position after the tutorial steps, and how GameRecord merges and encodes steps.
 */
using System;
using System.Linq;
using Xunit;

/// <summary>The rules the game rests on: pieces from a map, moves, the win, merged steps, records.</summary>
public class RulesTests
{
    /// <summary>
    /// Prints y from 4 down to 0, x from 0 to 3, rows joined by "/", matching the game's top-first
    /// board text.
    /// </summary>
    static string Cells(MapSave save)
    {
        return string.Join("/", Enumerable.Range(0, 5).Reverse().Select(y => string.Concat(Enumerable.Range(0, 4).Select(x => save.data[x, y]))));
    }

    [Fact]
    public void Pieces_are_built_from_a_map_and_a_fifth_soldier_is_refused()
    {
        var save = MapSaveManager.Create(1);
        CharacterManager.Initilize(save);
        var pieces = Enumerable.Range(0, CharacterManager.count).Select(CharacterManager.GetCharacter)
            .Select(c => c.id + c.position.x + c.position.y + c.size.x + c.size.y).OrderBy(s => s);
        // Each piece prints as id, x, y, width, height, e.g. 曹1322 is the 2x2 king at (1,3).
        Assert.Equal("关1221 兵0011 兵1111 兵2111 兵3011 张0312 曹1322 赵3312 马0112 黄3112", string.Join(" ", pieces));

        // A fifth soldier placed into a free cell makes the map invalid.
        save.data[1, 0] = "兵";
        Assert.Throws<Exception>(() => CharacterManager.Initilize(save));
    }

    [Fact]
    public void A_block_moves_into_free_cells_only()
    {
        var save = MapSaveManager.Create(1);
        CharacterManager.Initilize(save);
        var horse = CharacterManager.FindByPosition(new VectorInt2(0, 1));
        Assert.False(horse.Move(Direction.Up));
        Assert.False(horse.Move(Direction.Left));
        Assert.False(CharacterManager.FindByPosition(new VectorInt2(1, 3)).Move(Direction.Down));
        Assert.True(CharacterManager.FindByPosition(new VectorInt2(1, 1)).Move(Direction.Down));
        Assert.False(CharacterManager.FindByPosition(new VectorInt2(1, 2)).Move(Direction.Down));
        Assert.True(CharacterManager.FindByPosition(new VectorInt2(2, 1)).Move(Direction.Down));
        Assert.True(CharacterManager.FindByPosition(new VectorInt2(1, 2)).Move(Direction.Down));
        Assert.False(CharacterManager.FindByPosition(new VectorInt2(3, 0)).Move(Direction.Left));
        // Traced: after the moves both free cells end up at row 2, and the bottom row is full.
        Assert.Equal("张曹曹赵/张曹曹赵/马空空黄/马关关黄/兵兵兵兵", Cells(save));
    }

    [Fact]
    public void The_tutorial_steps_bring_the_king_to_the_exit()
    {
        var save = MapSaveManager.Create(0);
        CharacterManager.Initilize(save);
        Assert.False(CharacterManager.isGameOver);
        foreach (var step in TutorialData.steps.Take(6))
            Assert.True(CharacterManager.FindByPosition(step.from).Move(step.dir));
        Assert.True(CharacterManager.isGameOver);
        // After six steps the king sits at (1,0), already counted as won; the seventh step starts
        // there.
        Assert.Equal(new VectorInt2(1, 0), TutorialData.steps[6].from);
    }

    [Fact]
    public void Moving_the_same_block_again_straight_after_counts_once()
    {
        var record = new GameRecord();
        record.Add(new VectorInt2(1, 1), Direction.Down);
        record.Add(new VectorInt2(1, 0), Direction.Right);
        // The second step starts where the first ended, (1,0), so it merges; the next two move
        // other blocks, giving 3.
        Assert.Equal(1, record.mergedStepCount);
        record.Add(new VectorInt2(1, 2), Direction.Down);
        record.Add(new VectorInt2(2, 0), Direction.Left);
        Assert.Equal(3, record.mergedStepCount);

        var copy = new GameRecord();
        // Decoding an encoded record gives the same steps and merged count.
        copy.Decode(record.Encode());
        Assert.Equal(record.Encode(), copy.Encode());
        Assert.Equal(3, copy.mergedStepCount);
        Assert.Equal(Direction.Left, copy.steps[3].dir);
    }
}
