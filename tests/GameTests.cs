// Plays the game through the start's own scenes and typed pad input, as a player would.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using AIState;
using UnityEngine;
using XInputDotNetPure;
using Xunit;

/// <summary>
/// xUnit creates a new instance for every test, so each test starts its own game with its own
/// output buffer and drives it only through typed lines, reading back what was printed.
/// </summary>
public class GameTests
{
    /// <summary>
    /// The three arrays share an index: Players[i] is driven from pads[i], spawns as characters[i]
    /// and is printed at spawns[i], as the set-up test asserts.
    /// </summary>
    static readonly string[] pads = { "Two", "Three", "Four" };
    static readonly string[] characters = { "Brainiac", "B0b", "Boris" };
    /// <summary>
    /// These are compared as printed text, so the two-decimal format must match the position lines
    /// exactly.
    /// </summary>
    static readonly string[] spawns = { "(-1.50, 0.00, 0.00)", "(1.50, 0.00, 0.00)", "(0.00, 0.00, 2.60)" };
    /// <summary>
    /// Holds everything printed since the start; Play slices off only the newest part.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        Game.Start(output);
    }

    // Plays the typed lines and returns what they printed
    string Play(params string[] lines)
    {
        // Remembers how much was already written, so that if 120 characters were there before,
        // Substring(120) returns only what these lines printed.
        int from = output.GetStringBuilder().Length;
        foreach(string line in lines)
        {
            // Lines run in order, so a press in one line acts on whatever state the previous line
            // left behind.
            Game.Play(line);
        }
        return output.ToString().Substring(from);
    }

    // Plays frame by frame until a printed line matches
    string Until(string pattern)
    {
        string played = "";
        // The 2000-frame cap keeps the loop finite: if the pattern never shows up, everything
        // played is returned and the caller's check fails instead of hanging.
        for(int i = 0; i < 2000 && !Regex.IsMatch(played, pattern); i++)
        {
            played += Play("wait 1");
        }
        return played;
    }

    // Pads Two, Three and Four lock Brainiac, B0b and Boris, and the game scene loads
    string StartGame()
    {
        // Each pad joins with its first A; Down steps through the Brainiac, B0b, Boris cycle, and
        // the second A locks the character then shown.
        return Play("Two A", "Two A", "Three A", "Three Down", "Three A", "Four A", "Four Down", "Four Down", "Four A");
    }

    static PlayerManager[] Players
    {
        get { return GameController.Instance.players; }
    }

    /// <summary>
    /// Gives -1 when nobody holds the bomb.
    /// </summary>
    static int Holder()
    {
        return Array.FindIndex(Players, p => p.hasBomb);
    }

    /// <summary>
    /// Returns capture group 1 of each match in text order, so the pattern needs exactly one group.
    /// </summary>
    static string[] Matches(string text, string pattern)
    {
        return Regex.Matches(text, pattern).Select(m => m.Groups[1].Value).ToArray();
    }

    // The time of the line that ends with what
    static float At(string text, string what)
    {
        // Needs a number, a space, then what at the very end of a line, so "1.23 text MessageText:
        // Round 1\n" gives 1.23 for "text MessageText: Round 1"; the first such line wins.
        return Number(text, @"([\d.]+) " + Regex.Escape(what) + "\n");
    }

    static float Number(string text, string pattern)
    {
        // InvariantCulture makes "1.50" read as 1.5 on any machine culture.
        return float.Parse(Regex.Match(text, pattern).Groups[1].Value, CultureInfo.InvariantCulture);
    }

    [Fact]
    public void CharacterSelectJoinsBrowsesLocksAndLoadsTheGame()
    {
        // The cycle wraps both ways: Up from Brainiac gives Boris, and three Downs go Brainiac,
        // B0b, Boris.
        string browsed = Play("Two A", "Two Up", "Two Down", "Two Down", "Two Down", "show");
        Assert.Equal(new[] { "Brainiac", "Boris", "Brainiac", "B0b", "Boris" }, Matches(browsed, @"image Character1: (\w+)"));
        Assert.DoesNotContain("JoinText1", browsed);
        Assert.Contains("Character1 at", browsed);

        // Locking while Boris is shown saves 2 as the character number, its zero-based place in
        // that cycle.
        string locked = Play("Two A");
        Assert.Contains("text Panel1: Ready", locked);
        Assert.Contains("saved Player1NumberIndex = 1", locked);
        Assert.Contains("saved Player1NumberChar = 2", locked);
        Assert.Contains("sound Effects: Lock", locked);

        // Start from a pad that has only joined loads scene 0, and the whole locking sequence
        // still reaches scene 1 afterwards.
        Assert.Contains("scene 0 loaded", Play("Three A", "Three Start"));
        Assert.Contains("scene 1 loaded", StartGame());
    }

    [Fact]
    public void SelectScreenIgnoresBrowsingBeforeJoiningAndASecondLock()
    {
        // Browsing before a join changes no image.
        Assert.DoesNotContain("image Character1", Play("Two Down", "Two Up"));
        Play("Two A", "Two A");
        // Once locked, further A and Down presses neither save nor change the image.
        string again = Play("Two A", "Two Down");
        Assert.DoesNotContain("saved", again);
        Assert.DoesNotContain("image Character1", again);
    }

    [Fact]
    public void MenuButtonsPlayTheCharacterMusicAndQuit()
    {
        Assert.Contains("sound Ambient: CharMusic", Play("song"));
        Assert.Contains(" quit", Play("quit"));
        Assert.True(Engine.quit);
    }

    [Fact]
    public void NavigatorShowsItsFramesInTurnAtItsRate()
    {
        // Over 110 frames the image steps about every half second and wraps from Frame4 back to
        // Frame1; the times are compared exactly as printed.
        Assert.Equal(new[] { "0.00 image Navigator: Frame1", "0.48 image Navigator: Frame2", "1.00 image Navigator: Frame3", "1.50 image Navigator: Frame4", "2.00 image Navigator: Frame1" },
            Matches(Play("wait 110"), @"(.*Navigator.*)"));
    }

    [Fact]
    public void GameSetUpSpawnsEachSavedCharacterWithItsPadAndTheCamerasTargets()
    {
        StartGame();
        // Players only spawn on the first frame after the scene loads.
        string spawned = Play("wait 1");
        for(int i = 0; i < 3; i++)
        {
            Assert.Contains("instantiated " + characters[i] + "(Clone) at " + spawns[i], spawned);
        }
        Assert.Equal(new[] { PlayerIndex.Two, PlayerIndex.Three, PlayerIndex.Four }, Players.Select(p => p.userControl.playerIndex));
        // The camera follows the spawned instances, in player order.
        Assert.Equal(Players.Select(p => p.instance.transform), GameController.Instance.cameraControl.targets);
    }

    [Fact]
    public void RoundsCountDownExplodeTheHolderScoreTheOthersAndEndTheGame()
    {
        StartGame();
        string round = Play("wait 1");
        int holder = Holder();
        float start = At(round, "text MessageText: Round 1");
        // The first holder's pad vibrates fully at the same moment Round 1 is announced.
        Assert.Equal(start, At(round, "pad " + pads[holder] + " vibrates 1.00 1.00"));

        // Any player who is not the holder: 1 when the holder is 0, otherwise 0.
        int walker = holder == 0 ? 1 : 0;
        round = Play("wait 160", pads[walker] + " X=1 50", "wait 1100", "show");
        // Traced from these times: the timer reads 00:19 three seconds after the announcement, the
        // bomb explodes at +23, the explosion is removed 1.5 seconds later and Round 2 comes at
        // +26.
        Assert.Equal(start + 3, At(round, "text TimerText: Time left: 00:19"), 2);
        Assert.Equal(start + 23, At(round, "instantiated Explosion(Clone) at " + spawns[holder]), 2);
        Assert.Equal(start + 24.5f, At(round, "destroyed Explosion(Clone)"), 2);
        // With holder 1 this gives Player 1: 1, Player 2: 0, Player 3: 1, because the holder's
        // blast scores a win for each other player; the breaks are written as backslash-n, and At
        // escapes them so they match literally.
        string scores = string.Concat(Enumerable.Range(0, 3).Select(i => "Player " + (i + 1) + ": " + (i == holder ? 0 : 1) + " Wins\\n"));
        Assert.Equal(start + 23, At(round, "text MessageText: \\n\\n\\n\\n" + scores), 2);
        Assert.Equal(start + 26, At(round, "text MessageText: Round 2"), 2);
        // Back on its spawn point, and held there until the start delay is over
        Assert.Contains(characters[walker] + "(Clone) at " + spawns[walker], round);
        // Fifty frames of stick input right after the announcement still leave the walker on its
        // spawn.
        Assert.Contains(characters[walker] + "(Clone) at " + spawns[walker], Play(pads[walker] + " X=1 50", "show"));

        // 8000 frames is enough for the remaining rounds, the winner message and the return to
        // scene 0.
        string end = Play("wait 8000");
        Assert.Matches(@"text MessageText: Player \d Won the game!", end);
        Assert.Contains("scene 0 loaded", end);
    }

    [Fact]
    public void LeftStickMovesThePlayerAlongTheCameraAndTurnsIt()
    {
        StartGame();
        // 160 frames gets past the start delay, after which the stick moves players.
        Play("wait 160");
        // Both pads hold their sticks through the same 50 frames, so each player's movement is
        // measured over an equal time.
        string shown = Play("Two X=1 Three Y=1 50", "show");
        // Stick X moves along world X and turns to 90, stick Y moves along Z and faces 0.
        Assert.True(Number(shown, @"Brainiac\(Clone\) at \(([-\d.]+), 0.00, 0.00\) facing 90 ") > 2);
        Assert.True(Number(shown, @"B0b\(Clone\) at \(1.50, 0.00, ([-\d.]+)\) facing 0 ") > 2);
        Assert.True(Number(shown, @"Brainiac\(Clone\).* speed ([\d.]+)") > 0);
    }

    [Fact]
    public void ABombPassesToAPlayerInReachButNotStraightBack()
    {
        StartGame();
        Play("wait 160");
        int holder = Holder();
        int receiver = holder == 0 ? 1 : 0;
        string passed = Play(pads[holder] + " A", "wait 1");
        Assert.Equal(receiver, Holder());
        Assert.Contains("sound " + characters[holder] + "(Clone): ChangeBomb", passed);
        // Passing vibrates both pads at half strength.
        Assert.Contains("pad " + pads[receiver] + " vibrates 0.50 0.50", passed);
        Assert.Contains("pad " + pads[holder] + " vibrates 0.50 0.50", passed);

        // On round the three players, never straight back to the one it came from
        for(int pass = 0; pass < 2; pass++)
        {
            int from = holder;
            holder = Holder();
            Play(pads[holder] + " A");
            // With players 0, 1 and 2, 3 - from - holder is the one left out: from 0 to 1 means
            // the next pass goes to 2.
            Assert.Equal(3 - from - holder, Holder());
        }
    }

    [Fact]
    public void BTauntsAndStartGoesBackToTheMenu()
    {
        StartGame();
        Play("wait 160");
        string taunt = Play("Two B");
        Assert.Contains("animation Brainiac(Clone): Taunt", taunt);
        Assert.Contains("sound Brainiac(Clone): Taunt", taunt);
        Assert.Contains("scene 0 loaded", Play("Two Start"));
    }

    [Fact]
    public void CameraSnapsAtRoundStartAndKeepsEveryPlayerInView()
    {
        StartGame();
        // One frame after loading, the camera has already snapped to size 6.50 for the round
        // start.
        Assert.Contains("camera size 6.50", Play("wait 1", "show"));
        Play("wait 160");
        // 150 frames of left stick carry Brainiac far out, and 50 idle frames let the camera
        // settle.
        string shown = Play("Two X=-1 150", "wait 50", "show");
        float x = Number(shown, @"Brainiac\(Clone\) at \(([-\d.]+),");
        // The size follows the farthest x over the 16:9 aspect plus 4, so x = -12 gives 12 / 1.78
        // + 4 = 10.75, checked to one decimal place.
        Assert.Equal(-x / (16f / 9f) + 4, Number(shown, @"camera size ([\d.]+)"), 1);
    }

    [Fact]
    public void AIWandersBetweenPointsAtLeastTwoUnitsApartAndFlipsItsSwitch()
    {
        StartGame();
        Play("wait 1");
        AI ai = UnityEngine.Object.FindObjectOfType<AI>();
        Assert.IsType<Wandering>(ai.stateMachine.currentState);
        // Seeding with (0, 0, 8) also checks the first new target's distance from that point.
        var targets = new List<Vector3> { new Vector3(0, 0, 8) };
        var flips = new List<float>();
        bool switchState = ai.switchState;
        for(int i = 0; i < 600; i++)
        {
            Play("wait 1");
            // Zero counts as no target, and only changes are recorded.
            if(ai.positionToWander != Vector3.zero && ai.positionToWander != targets.Last())
                targets.Add(ai.positionToWander);
            if(ai.switchState != switchState)
                flips.Add(Time.time);
            switchState = ai.switchState;
        }
        Assert.True(targets.Count > 4);
        for(int i = 1; i < targets.Count; i++)
        {
            Assert.InRange(Vector3.Distance(targets[i - 1], targets[i]), 2f, ai.radius);
        }
        Assert.True(flips.Count >= 2);
        // The first two flips come between 5 and 5.2 seconds apart.
        Assert.InRange(flips[1] - flips[0], 5f, 5.2f);

        // A radius with no room for a point 2 units away still gives one within it
        ai.radius = 1.5f;
        ai.positionToWander = Vector3.zero;
        // The 5-second wait makes a generator that never finds a point fail the test instead of
        // hanging it.
        Assert.True(System.Threading.Tasks.Task.Run(() => ai.GenerateNewPosition()).Wait(5000));
        Assert.InRange(Vector3.Distance(ai.transform.position, ai.positionToWander), 0f, 1.5f);
    }

    [Fact]
    public void EachRoundStartsOneFreshBombOnAnyOfTheThree()
    {
        var holders = new HashSet<int>();
        int exploded = -1;
        StartGame();
        for(int round = 0; round < 40; round++)
        {
            // Waits for the next round or the end of the game; after an end, a new game is started
            // and the bomb history is cleared.
            if(Until("MessageText: Round|scene 0 loaded").Contains("scene 0 loaded"))
            {
                StartGame();
                exploded = -1;
                continue;
            }
            int holder = Holder();
            holders.Add(holder);
            // Gets past the start delay so the A press can pass the bomb.
            Play("wait 150");
            // Whoever exploded last round holds nothing to pass
            if(exploded >= 0 && exploded != holder)
                Assert.DoesNotContain("ChangeBomb", Play(pads[exploded] + " A"));
            // It goes to the first player in reach, even one who passed to this carrier last round
            exploded = holder == 0 ? 1 : 0;
            Play(pads[holder] + " A");
            Assert.Equal(exploded, Holder());
        }
        // Across 40 rounds, every one of the three players must start with the bomb at least once.
        Assert.Equal(3, holders.Count);
    }
}
