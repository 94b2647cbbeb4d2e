/*
 * Drives the Escape menu. Pausing sets timeScale to 0 and shows the key texts, the milliseconds
 * box and the key-repeat slider below the 23 lines of field and scores. Choosing a slot binds the
 * next key pressed.
 */
using UnityEngine;
using Xunit;

public class PauseTests {
    [Fact]
    public void EscapeShowsTheMenuAndStopsThePieceUntilPressedAgain() {
        Play.Start();
        Play.Run("press Escape", "release Escape");
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(new[] { "Turn left: Z", "Turn right: X", "Hold: C", "Left: LeftArrow", "Right: RightArrow",
            "Soft drop: DownArrow", "Hard drop: Space", "Milliseconds: 100ms", "Key repeat: 0.1" }, Play.Screen()[23..]);
        // With time stopped, no key moves, turns, holds or drops the piece, and it doesn't fall
        // even over 100 frames.
        Play.Run("press LeftArrow", "press X", "press C", "press Space", "wait 100", "release LeftArrow");
        Assert.Equal(new Vector2Int(3, 0), Play.Piece().pos);
        Assert.Equal(new[] { "....#.....", "...###...." }, Play.Field()[..2]);
        Play.Run("press Escape", "release Escape");
        Assert.Equal(23, Play.Screen().Length);
        // Once unpaused, the held key moves the piece from 3 to 1 in 12 frames: one column on the
        // press and one after the 100 ms (6-frame) repeat delay.
        Play.Run("press LeftArrow", "wait 11");
        Assert.Equal(1, Play.Piece().pos.x);
    }

    [Fact]
    public void ChosenSlotTakesTheNextKeyButNotEscapeOrMouse() {
        Play.Start();
        // Escape and Mouse0 pressed while slot 3 (Left) waits neither bind it nor close the panel.
        Play.Run("press Escape", "release Escape", "click key 3", "press Escape", "release Escape", "press Mouse0", "release Mouse0");
        Assert.Contains("Left: LeftArrow", Play.Screen());
        Play.Run("press A", "release A");
        Assert.Contains("Left: A", Play.Screen());
        Play.Run("press Escape", "release Escape", "press LeftArrow", "wait 11", "release LeftArrow");
        Assert.Equal(3, Play.Piece().pos.x);
        Play.Run("press A", "wait 11");
        Assert.Equal(1, Play.Piece().pos.x);
    }

    [Fact]
    public void KeyBindingManagerTakesNoKeyWithoutAChosenSlotNorAMouseButton() {
        Play.Start();
        // Build makes no KeyBindingManager, so the test adds one. A pressed before a slot is
        // chosen and Mouse1 pressed after leave the bindings as they were.
        var keys = new GameObject("KeyBindingManager").AddComponent<KeyBindingManager>();
        GamePlay.Wire(keys, "settings", Play.Find<Settings>());
        GamePlay.Wire(keys, "data", Play.Find<Data>());
        Play.Run("press Escape", "release Escape", "press A", "release A", "click key 3", "press Mouse1", "release Mouse1");
        Assert.Equal(new[] { "Turn left: Z", "Turn right: X", "Hold: C", "Left: LeftArrow" }, Play.Screen()[23..27]);
    }

    [Fact]
    public void SliderAndMillisecondsBoxSetTheKeyRepeatDelay() {
        Play.Start();
        Play.Run("press Escape", "release Escape", "slide 0.25");
        Assert.Contains("Milliseconds: 250ms", Play.Screen());
        Play.Run("type 400");
        Assert.Equal(new[] { "Milliseconds: 400ms", "Key repeat: 0.4" }, Play.Screen()[^2..]);
        Play.Run("type 400ms");
        Assert.Equal("Key repeat: 0.4", Play.Screen()[^1]);
        // 5000 is clamped to 1000 ms, a 1 s delay.
        Play.Run("type 5000");
        Assert.Equal(new[] { "Milliseconds: 1000ms", "Key repeat: 1" }, Play.Screen()[^2..]);
        // 250 ms is 15 frames of 1/60 s, so in 30 frames the piece moves on the press and again 15
        // frames later, from 3 to 5.
        Play.Run("type 250", "press Escape", "release Escape", "press RightArrow", "wait 29");
        Assert.Equal(5, Play.Piece().pos.x);
    }
}
