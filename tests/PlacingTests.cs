/*
 * Checks ship placement on player 1's board during set-up and during play: selecting, moving,
 * rotating, dropping and ending set-up. Cell reads the board's grid value, where 0 is a free cell
 * and a ship's cells hold its type plus one. FreeSpot picks test positions, and TempCells counts
 * the red and green indicators shown under a ship that is being moved. Each test starts its own
 * match through Play and checks game state, buttons, grid values and action points.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PlacingTests
{
    private static int Cell(SceneManager scene, Vector2 cell)
    {
        return scene.CheckGridCell(SceneManager.Phase.Player1, cell, SceneManager.CheckAction.CheckGrid);
    }

    // A place where the ship, as it is turned now, covers only free cells.
    private static Vector2 FreeSpot(SceneManager scene, ShipController ship, bool free)
    {
        // Scans each board position, x in the outer loop and z in the inner, and returns the first
        // where the ship's covered rectangle stays on the board and its all-free result equals
        // free. With free false that is the first spot where at least one covered cell is taken.
        // Throws when no position fits.
        Rect w = scene.GetWorldSize(SceneManager.Phase.Player1);
        for (float x = w.x; x < w.x + w.width; ++x)
        {
            for (float z = w.y; z < w.y + w.height; ++z)
            {
                Vector2 min = ship.GetShipMinMaxPosition(0, new Vector3(x, 0, z));
                // The bound from EqualPlusOne is treated as exclusive, so the loops below cover
                // min up to max minus one.
                Vector2 max = ship.EqualPlusOne(min, ship.GetShipMinMaxPosition(1, new Vector3(x, 0, z)));
                bool allFree = true;
                bool onBoard = min.x >= w.x && min.y >= w.y && max.x <= w.x + w.width && max.y <= w.y + w.height;
                // While the ship is being moved its own cells read 0, so only other marked cells
                // count as taken.
                for (float i = min.x; i < max.x; ++i)
                    for (float j = min.y; j < max.y; ++j)
                        allFree = allFree && Cell(scene, new Vector2(i, j)) == 0;
                if (onBoard && allFree == free) return new Vector2(x, z);
            }
        }
        throw new System.Exception("no spot");
    }

    private static int TempCells(SceneManager.GridColor color)
    {
        int n = 0;
        // Counts TempGrid-tagged objects whose GridInfo indicator has the given colour.
        foreach (GameObject g in GameObject.FindGameObjectsWithTag("TempGrid"))
            if (((GridInfo)g.GetComponent(typeof(GridInfo))).GetIndicatorType() == color) n++;
        return n;
    }

    [Fact]
    public void SelectingAndMovingAShipFreesItsCellsAndShowsThemUnderIt()
    {
        SceneManager scene = Play.StartSetUp();
        ShipController ship = Play.Ship(1, 4);
        List<Vector2> before = Play.Cells(ship);
        Play.Tap(ship.name);
        Assert.Equal(SceneManager.GameState.TargetShipMove, scene.inGameState);
        Assert.True(Play.Shown("GUI/BackButton") && Play.Shown("GUI/MoveButton"));
        // Attack is dimmed during set-up, shown by a tint alpha below 1.
        Assert.True(Play.Get<GUIQuadObj>("GUI/AttackButton").Tint.a < 1f);

        Play.Tap("GUI/MoveButton");
        Assert.Equal(SceneManager.GameState.MoveShip, scene.inGameState);
        Assert.True(Play.Shown("GUI/DropButton") && Play.Shown("GUI/RotateRight") && Play.Shown("GUI/RotateLeft"));
        // Starting a move clears the ship's old cells on the grid.
        foreach (Vector2 c in before) Assert.Equal(0, Cell(scene, c));

        // A touch past the board's corner keeps the whole ship on the board.
        Rect w = scene.GetWorldSize(SceneManager.Phase.Player1);
        Play.TapCell(w.x + w.width - 1, w.y + w.height - 1);
        foreach (Vector2 c in Play.Cells(ship)) Assert.True(w.Contains(c));
        int taken = 0;
        foreach (Vector2 c in Play.Cells(ship)) if (Cell(scene, c) != 0) taken++;
        // Each covered cell that is already marked shows red and each free one shows green; the
        // carrier covers 5 cells, so the two counts add up to 5.
        Assert.Equal(taken, TempCells(SceneManager.GridColor.Red));
        Assert.Equal(5 - taken, TempCells(SceneManager.GridColor.Green));
    }

    [Fact]
    public void RotatingTurnsWithinTheAllowedHeadingsAndUndoesATurnOffTheBoard()
    {
        SceneManager scene = Play.StartSetUp();
        ShipController ship = Play.Ship(1, 3);
        Rect w = scene.GetWorldSize(SceneManager.Phase.Player1);
        Play.Tap(ship.name);
        Play.Tap("GUI/MoveButton");
        Play.TapCell(w.x + 3, w.y + 3);
        // Turn to heading 0, the ship lying along z.
        for (int i = 0; i < 2 && ship.transform.eulerAngles.y != 0; ++i)
            Play.Tap(ship.transform.eulerAngles.y == 90 ? "GUI/RotateLeft" : "GUI/RotateRight");
        // The loop above turns left when the heading is 90 and right otherwise, at most twice, and
        // stops as soon as the heading reaches 0.
        Assert.Equal(0f, ship.transform.eulerAngles.y);
        Play.Tap("GUI/RotateRight");
        Assert.Equal(90f, ship.transform.eulerAngles.y);
        // 90 is the last heading a right turn reaches for player 1.
        Play.Tap("GUI/RotateRight");
        Assert.Equal(90f, ship.transform.eulerAngles.y);
        Play.Tap("GUI/RotateLeft");
        Assert.Equal(0f, ship.transform.eulerAngles.y);

        // At the right edge a turn to 90 would leave the board, so it is undone.
        Play.TapCell(w.x + w.width - 1, w.y + 3);
        Play.Tap("GUI/RotateRight");
        Assert.Equal(0f, ship.transform.eulerAngles.y);
        foreach (Vector2 c in Play.Cells(ship)) Assert.True(w.Contains(c));
    }

    [Fact]
    public void DropPlacesOnFreeCellsRefusesTakenOnesAndBackRestores()
    {
        SceneManager scene = Play.StartSetUp();
        ShipController ship = Play.Ship(1, 0);
        Vector3 home = ship.transform.position;
        Play.Tap(ship.name);
        Play.Tap("GUI/MoveButton");

        // This is the first on-board spot where the ship would overlap a taken cell.
        Vector2 taken = FreeSpot(scene, ship, false);
        Play.TapCell(taken.x, taken.y);
        // The played list grows for the whole match, so GridNo plays are counted before and after
        // the refused drop; the refused drop leaves the move open.
        int gridNo = SoundManager.GetInstance().GetPlayed().FindAll(t => t == SoundManager.Track.GridNo).Count;
        Play.Tap("GUI/DropButton");
        Assert.Equal(SceneManager.GameState.MoveShip, scene.inGameState);
        Assert.Equal(gridNo + 1, SoundManager.GetInstance().GetPlayed().FindAll(t => t == SoundManager.Track.GridNo).Count);

        Play.Tap("GUI/BackButton");
        Assert.Equal(SceneManager.GameState.SetUp, scene.inGameState);
        // Back returns the ship to where it stood before Move and marks its cells again; ship type
        // 0 marks them with 1.
        Assert.Equal(home.x, ship.transform.position.x);
        Assert.Equal(home.z, ship.transform.position.z);
        foreach (Vector2 c in Play.Cells(ship)) Assert.Equal(1, Cell(scene, c));

        Play.Tap(ship.name);
        Play.Tap("GUI/MoveButton");
        // Called after Move, so the ship's own home cells read as free.
        Vector2 free = FreeSpot(scene, ship, true);
        Play.TapCell(free.x, free.y);
        Play.Tap("GUI/DropButton");
        Assert.Equal(SceneManager.GameState.SetUp, scene.inGameState);
        Assert.Equal(free.x, ship.transform.position.x);
        foreach (Vector2 c in Play.Cells(ship)) Assert.Equal(1, Cell(scene, c));
        // Moves during set-up cost no action points: the count is still 5 after the drop.
        Assert.Equal(5, scene.GetActionPoint());
    }

    [Fact]
    public void EndingSetUpAsksThenStartsPlayWithFivePoints()
    {
        SceneManager scene = Play.StartSetUp();
        Play.Tap("GUI/EndTurn");
        // EndTurn in set-up asks first, which shows as WaitSwapPlayer with the set-up end message;
        // Back returns to placing.
        Assert.Equal(SceneManager.GameState.WaitSwapPlayer, scene.inGameState);
        Assert.Equal(TextBuilder.GetText(TextBuilder.TEXT_STRING.INGAME_SETUP_END_MSG), Play.Text("Text16"));
        Play.Tap("GUI/BackButton");
        Assert.Equal(SceneManager.GameState.SetUp, scene.inGameState);

        // The set-up end button under the set-up message does the same.
        SceneManager again = Play.ShowSetUpMessage();
        Play.Tap("GUI/PopupEndTurn");
        Assert.Equal(SceneManager.GameState.WaitSwapPlayer, again.inGameState);
        // StartButton confirms, and play begins with set-up marked finished, 5 action points and 5
        // point icons visible.
        Play.Tap("GUI/StartButton");
        Assert.Equal(SceneManager.GameState.Playing, again.inGameState);
        Assert.True(again.GetFinishSetup());
        Assert.Equal(5, again.GetActionPoint());
        Assert.Equal(5, Play.PointsShown());
    }

    [Fact]
    public void InPlayAMoveShowsItsRangeAndCostsAPointAndAHitShipCannotMove()
    {
        SceneManager scene = Play.StartPlaying();
        ShipController ship = Play.Ship(1, 0);
        Play.Tap(ship.name);
        // In play a selected ship goes to TargetShipFull, not the TargetShipMove state used in
        // set-up.
        Assert.Equal(SceneManager.GameState.TargetShipFull, scene.inGameState);
        Play.Tap("GUI/MoveButton");
        Assert.Equal(SceneManager.GameState.MoveShip, scene.inGameState);
        Assert.NotEmpty(GameObject.FindGameObjectsWithTag("MoveRange"));
        // Dropping at once still costs one point, taking 5 to 4, and removes the MoveRange
        // markers.
        Play.Tap("GUI/DropButton");
        Assert.Equal(SceneManager.GameState.Playing, scene.inGameState);
        Assert.Equal(4, scene.GetActionPoint());
        Assert.Empty(GameObject.FindGameObjectsWithTag("MoveRange"));

        // Once one of its cells is hit, the Move button is dimmed and tapping it leaves the
        // selection as it was.
        ship.setHit(Play.Cells(ship)[0]);
        Play.Tap(ship.name);
        Assert.True(Play.Get<GUIQuadObj>("GUI/MoveButton").Tint.a < 1f);
        Play.Tap("GUI/MoveButton");
        Assert.Equal(SceneManager.GameState.TargetShipFull, scene.inGameState);
    }

    [Fact]
    public void EndTurnWithPointsLeftAsksAndBackReturnsToPlay()
    {
        SceneManager scene = Play.StartPlaying();
        Play.Tap("GUI/EndTurn");
        Assert.Equal(SceneManager.GameState.WaitSwapPlayer, scene.inGameState);
        Assert.Equal(TextBuilder.GetText(TextBuilder.TEXT_STRING.INGAME_END_TURN), Play.Text("Text16"));
        Play.Tap("GUI/BackButton");
        Assert.Equal(SceneManager.GameState.Playing, scene.inGameState);
        // Backing out of the end-turn question keeps all 5 points.
        Assert.Equal(5, scene.GetActionPoint());
    }
}
