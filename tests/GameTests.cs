/*
 * Plays the game from launch through Game's typed commands and checks the text the Player prints:
 * pages, buttons, texts, the board and tagged service lines such as "[sound]" or "[ads]". Boards
 * print top row first, while drag coordinates count x from the left and y from the bottom row, so
 * "drag 1 1 down" takes the second cell of the second row from the bottom. Tests set static
 * GameController and IAPHelper fields directly, which is why test parallelization is disabled for
 * the assembly.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>The game's jobs, played from the start as its users play it.</summary>
public class GameTests
{
    /// <summary>
    /// Board text as printed; 空 cells are the free cells blocks can move into.
    /// </summary>
    const string TutorialStart = "board:\n关关马马\n张赵空空\n张赵兵空\n曹曹兵兵\n曹曹兵空\n";
    const string TutorialEnd = "board:\n关关马马\n张赵兵空\n张赵兵兵\n空曹曹兵\n空曹曹空\n";
    const string Level2Start = "board:\n张曹曹赵\n张曹曹赵\n马关关黄\n马兵兵黄\n兵空空兵\n";

    /// <summary>
    /// Returns a game on the end page of level 1, its button label picked by language, after the
    /// full tutorial.
    /// </summary>
    static Game Won(string boardFile = null, SystemLanguage language = SystemLanguage.English)
    {
        var g = new Game(boardFile, language);
        g.Do(new[] { "tap Start", language == SystemLanguage.Chinese ? "tap 第001关" : "tap Level 001", "wait 30" }.Concat(Game.Tutorial).ToArray());
        return g;
    }

    [Fact]
    public void Start_loads_the_texts_counts_the_launch_starts_the_services_and_shows_the_menu()
    {
        // An unknown language falls back to English.
        using (var g = new Game(language: SystemLanguage.Unknown))
        {
            Assert.StartsWith("[analytics] started", g.start);
            foreach (var s in new[] { "[cross-promotion] requested", "[ads] banner shown", "[sign-in] signed in", "page: PageMenu\nbutton: Start\n" })
                Assert.Contains(s, g.start);
            Assert.Equal("English", ULocalization.Localize.language);
            Assert.Equal(20, EventSystem.current.pixelDragThreshold);
            Assert.Equal(40, Application.targetFrameRate);
            // A second launch on the same data folder counts two opens.
            using (new Game(language: SystemLanguage.Chinese, data: g.dir))
            {
                Assert.Equal("Chinese", ULocalization.Localize.language);
                Assert.Equal(2, GameController.openCount);
            }
        }
    }

    [Fact]
    public void The_level_list_shows_a_row_a_level_and_opens_an_unlocked_one()
    {
        using (var g = new Game())
        {
            var list = g.Do("tap Start", "look");
            // Level 2 stays locked until level 1 is passed, so tapping it leaves the list shown.
            Assert.Contains("button: Level 001 教学关 Best: 0\nbutton: Level 002 横刀立马 (can't be tapped)\n", list);
            Assert.Contains("page: PageLevel", g.Do("tap Level 002"));
            Assert.Contains("page: PageGame\ntext: 教学关\n", g.Do("tap Level 001", "look"));
        }
    }

    [Fact]
    public void A_drag_moves_a_block_into_a_free_cell_and_counts_merged_steps()
    {
        using (var g = new Game())
        {
            // Any value from 1 up opens Level 002, as winning level 1 sets it to 1.
            GameController.unlockLevel = 4;
            g.Do("tap Start", "tap Level 002");
            var box = Object.FindObjectOfType<GameBox>();
            var soldier = box.GetComponentsInChildren<BlockView>().First(v => v.position == new VectorInt2(1, 1));
            var es = EventSystem.current;
            es.PointerDown(Player.Cell(box, 1, 1));
            // The cell size is 220, so the soldier at (1,1) rests at (220,220); dragging 100 down
            // follows into the free cell below, while dragging up stops at rest because (1,2) is
            // taken.
            es.PointerMove(Player.Cell(box, 1, 1) + new Vector2(0, -100));
            Assert.Equal(new Vector2(220, 120), ((RectTransform)soldier.transform).anchoredPosition);
            es.PointerMove(Player.Cell(box, 1, 1) + new Vector2(0, 100));
            Assert.Equal(new Vector2(220, 220), ((RectTransform)soldier.transform).anchoredPosition);
            // Releasing at the start point moves nothing.
            es.PointerUp(Player.Cell(box, 1, 1));
            Assert.Contains(Level2Start, g.Do("look"));

            var moved = g.Do("drag 1 1 down", "drag 1 0 right", "look");
            // Traced: (1,1) drops to (1,0), then that same block moves right to (2,0); two move
            // sounds but one step.
            Assert.Equal(2, moved.Split("[sound] move").Length - 1);
            Assert.Contains("text: Steps:1\nbutton: Restart\nbutton: Back\nboard:\n张曹曹赵\n张曹曹赵\n马关关黄\n马空兵黄\n兵空兵兵\n", moved);
            Assert.Equal(new Vector2(440, 0), ((RectTransform)soldier.transform).anchoredPosition);
            // The horse at (0,1) has a block above it, so the drag plays no sound and the count
            // stays 1.
            var blocked = g.Do("drag 0 1 up", "look");
            Assert.DoesNotContain("[sound]", blocked);
            Assert.Contains("text: Steps:1\nbutton: Restart\nbutton: Back\nboard:\n张曹曹赵\n张曹曹赵\n马关关黄\n马空兵黄\n兵空兵兵\n", blocked);
            // A different block moves, so the count rises to 2.
            Assert.Contains("text: Steps:2", g.Do("drag 2 1 left", "look"));
        }
    }

    [Fact]
    public void Restart_puts_the_board_back_and_the_count_to_zero()
    {
        using (var g = new Game())
        {
            GameController.unlockLevel = 1;
            g.Do("tap Start", "tap Level 002", "drag 1 1 down", "drag 2 1 down");
            // Restart restores the start board and a zero count.
            Assert.Contains("text: Steps:0\nbutton: Restart\nbutton: Back\n" + Level2Start, g.Do("tap Restart", "look"));
        }
    }

    [Fact]
    public void Driving_the_king_out_passes_the_level_and_keeps_the_result()
    {
        using (var g = new Game())
        {
            g.Do(new[] { "tap Start", "tap Level 001", "wait 30" }.Concat(Game.Tutorial.Take(6)).ToArray());
            var end = g.Do(Game.Tutorial[6], "look");
            Assert.Contains("[sound] win", end);
            Assert.Contains("[ads] interstitial shown", end);
            Assert.Contains("page: PageEnd", end);
            // Seven drags count as 5 steps: the fifth moves the soldier the fourth just moved, and
            // the seventh moves the king the sixth just moved.
            Assert.Contains("text: Level passed in 5 steps!\ntext: Best:5\nbutton: Replay\nbutton: Rank\nbutton: Share\n" + TutorialEnd, end);
            Assert.True(Object.FindObjectOfType<GameBox>().transform.Find("PassMask").gameObject.activeSelf);
            Assert.Equal(1, GameController.unlockLevel);
            Assert.Equal(5, GameController.GetBestStep(1));
            // Two escapes lead from the end page back to the level list, where level 2 now opens.
            var list = g.Do("key escape", "key escape", "look");
            Assert.Contains("button: Level 001 教学关 Best: 5\nbutton: Level 002 横刀立马 Best: 0\nbutton: Level 003 指挥若定 (can't be tapped)", list);
            // Reopening a passed level shows the board it was won on.
            Assert.Contains(TutorialEnd, g.Do("tap Level 001", "look"));
        }
    }

    [Fact]
    public void The_tutorial_lets_only_its_next_block_and_direction_move()
    {
        using (var g = new Game())
        {
            g.Do("tap Start", "tap Level 001");
            Assert.Contains(TutorialStart, g.Do("drag 3 1 up"));
            Assert.Contains(TutorialStart, g.Do("drag 2 2 right"));
            foreach (var step in Game.Tutorial.Take(6)) Assert.Contains("[sound] move", g.Do(step));
            Assert.Contains("page: PageEnd", g.Do(Game.Tutorial[6]));
        }
    }

    [Fact]
    public void The_replay_plays_the_kept_moves_and_Back_returns_to_the_game()
    {
        using (var g = Won())
        {
            GameController.userName = "ann";
            var replay = g.Do("tap Replay", "look");
            Assert.Contains("page: PageReplay", replay);
            Assert.Contains("text: 教学关\ntext: Replay from--ann\ntext: Steps:0\ntext: Replay from ann\n", replay);
            Assert.DoesNotContain("button: Replay", replay);
            Assert.Contains("Level passed in 5 steps!", g.Do("tap Back", "look"));
            // A drag during the replay plays no sound, so input does not move blocks.
            Assert.DoesNotContain("[sound]", g.Do("tap Replay", "drag 2 2 up"));
            // Four seconds play all five recorded steps to the winning board.
            Assert.Contains("--ann\ntext: Steps:5\nbutton: Back\n" + TutorialEnd, g.Do("wait 4", "look"));
            Assert.Contains("page: PageEnd", g.Do("key escape"));
            Assert.False(GameController.isReplayMode);
            Assert.Contains(TutorialEnd, g.Do("key escape", "look"));
        }
    }

    [Fact]
    public void The_level_board_asks_for_a_name_lists_by_steps_and_replays_a_row()
    {
        // Both games share one board file, so bob's saved score is ranked in the second game.
        var boards = Path.Combine(Path.GetTempPath(), "game-tests", System.Guid.NewGuid() + ".json");
        using (var bob = Won(boards))
            bob.Do("tap Rank", "type bob", "tap OK");
        using (var g = Won(boards))
        {
            for (int i = 0; i < 8; i++) CloudSocial.PostScore(UIPageRank.KEY_Level + 1, "u" + i, "p" + i, 10 + i, true, null);
            // Neither an empty nor a blank name is accepted; the input page stays.
            Assert.Contains("page: PageInput", g.Do("tap Rank", "tap OK", "type  ", "tap OK"));
            var rank = g.Do("type alice", "tap OK", "look");
            // Rows rank by steps; alice ties bob at 5, is listed after him and is marked as the
            // player.
            Assert.Contains("button: 1 bob 5\nbutton: 2 alice 5 (me)\nbutton: 3 p0 10 (can't be tapped)\n", rank);
            Assert.Contains("button: Previous (can't be tapped)\nbutton: Next\n", rank);
            // Ten rows fill two pages; the second enables only Previous.
            Assert.Contains("button: 9 p6 16 (can't be tapped)\nbutton: 10 p7 17 (can't be tapped)\nbutton: Previous\nbutton: Next (can't be tapped)", g.Do("tap Next", "look"));
            Assert.Contains("button: 1 bob 5", g.Do("tap Previous", "look"));
            Assert.Contains("text: Replay from--bob", g.Do("tap 1", "look"));
            Assert.Contains("--bob\ntext: Steps:5\nbutton: Back\n" + TutorialEnd, g.Do("wait 4", "look"));
            Assert.Empty(Engine.errors);
        }
        File.Delete(boards);
    }

    [Fact]
    public void The_global_board_posts_the_unlocked_levels_and_adds_the_players_own_row()
    {
        using (var g = new Game())
        {
            GameController.userName = "alice";
            GameController.unlockLevel = 2;
            for (int i = 0; i < 9; i++) CloudSocial.PostScore("A_5_KL_998", "g" + i, "p" + i, 10 - i, false, null);
            var rank = g.Do("wait 1", "tap Rank", "look");
            Assert.Contains("row: 1 p0 10\nrow: 2 p1 9\n", rank);
            // Highest score ranks first; alice's own row, at 3, follows p7's equal score.
            Assert.Contains("row: 8 p7 3\nrow: 9 alice 3 (me)\nbutton: Previous (can't be tapped)\nbutton: Next\n", rank);
        }
    }

    [Fact]
    public void Sharing_hands_the_localized_text_and_a_screenshot_to_the_sharing_SDK()
    {
        using (var g = Won(language: SystemLanguage.Chinese))
        {
            Assert.Contains("button: Sina\nbutton: Wechat\nbutton: WechatMoment\nbutton: Share\n", g.Do("tap Share", "look"));
            var shared = g.Do("tap Wechat");
            // Chinese shares the saved screenshot with localized text; the invite shares an icon
            // file.
            Assert.Contains("[share] share WeChat: imagePath=" + Path.Combine(g.dir, "screenshot.png") + "; text=我用5步通过了教学关，你能更快吗？; title=我通过了教学关！; type=WebPage", shared);
            Assert.True(File.Exists(Path.Combine(g.dir, "screenshot.png")));
            Assert.Contains("[share] list WeChat: imagePath=" + Path.Combine(g.dir, "share_icon.png"), g.Do("key escape", "key escape", "key escape", "tap Invite friends"));
        }
        using (var g = Won())
        {
            var end = g.Do("tap Share", "look");
            Assert.Contains("button: Twitter\nbutton: Facebook\nbutton: Share\n", end);
            Assert.Contains("[share] editor Twitter: imagePath=" + Path.Combine(g.dir, "screenshot.png") + "; text=I passed 教学关 in 5 steps. Can you do better?==>https://example.com/download; type=Image", g.Do("tap Twitter"));
            Assert.Contains("[share] list Facebook: imagePath=", g.Do("key escape", "tap Restart", "tap Share"));
            // After Restart the level is no longer shown as passed, so the share text asks for
            // help.
            Assert.Contains("text=I am stuck on 教学关. Can you help me?==>", g.Do("tap Share"));
        }
        using (var g = Won(language: SystemLanguage.ChineseSimplified))
        {
            Assert.Contains("button: Sina\nbutton: Wechat\nbutton: WechatMoment\nbutton: Share\n", g.Do("tap Share", "look"));
            Assert.Contains("[share] list SinaWeibo", g.Do("key escape", "tap Share"));
            Assert.Contains("[share] list SinaWeibo", g.Do("key escape", "key escape", "tap Invite friends"));
        }
    }

    [Fact]
    public void The_sound_button_switches_sound_off_and_on_and_keeps_it()
    {
        using (var g = new Game())
        {
            Assert.Contains("button: Sound (off)\n", g.Do("tap Sound", "look"));
            using (var again = new Game(data: g.dir))
            {
                // The sound setting survives a new launch on the same data folder.
                Assert.Contains("button: Sound (off)\n", again.start);
                Assert.DoesNotContain("[sound]", again.Do("tap Start", "tap Level 001", "drag 2 2 up"));
                Assert.Contains("button: Sound\n", again.Do("key escape", "key escape", "tap Sound", "look"));
                Assert.True(GameController.isSoundOn);
            }
        }
    }

    [Fact]
    public void Escape_steps_back_a_page_and_quits_on_the_menu()
    {
        using (var g = new Game())
        {
            g.Do("tap Start", "tap Level 001");
            Assert.Contains("page: PageLevel", g.Do("key escape"));
            Assert.Contains("page: PageMenu", g.Do("key escape"));
            // Escape on the menu quits.
            Assert.Contains("the game quit", g.Do("key escape"));
            Assert.True(g.player.quit);
        }
    }

    [Fact]
    public void Coming_back_from_pause_shows_an_interstitial_or_the_cross_promotion()
    {
        using (var g = new Game())
        {
            g.Do("wait 1800");
            IAPHelper.paidUser = true;
            var paid = g.Do("pause", "resume");
            IAPHelper.paidUser = false;
            IAPHelper.inPurchasing = true;
            var purchasing = g.Do("pause", "resume");
            IAPHelper.inPurchasing = false;
            // Paying users and users in a purchase get neither ad.
            Assert.DoesNotContain("interstitial shown", paid + purchasing);
            Assert.DoesNotContain("[cross-promotion] shown", paid + purchasing);
            var first = g.Do("pause", "resume");
            var second = g.Do("pause", "resume");
            bool interstitial = first.Contains("[ads] interstitial shown");
            // Exactly one of the two shows on the first resume, the other on the second, and
            // neither on the third.
            Assert.NotEqual(interstitial, first.Contains("[cross-promotion] shown"));
            Assert.Contains(interstitial ? "[cross-promotion] shown" : "[ads] interstitial shown", second);
            var third = g.Do("pause", "resume");
            Assert.DoesNotContain("interstitial shown", third);
            Assert.DoesNotContain("[cross-promotion] shown", third);
        }
    }

    [Fact]
    public void The_Game_Center_button_reports_the_unlocked_levels_and_opens_the_leaderboard()
    {
        using (var g = new Game())
        {
            Assert.Contains("button: Game Center\n", g.start);
            GameController.unlockLevel = 3;
            var shown = g.Do("tap Game Center");
            // The reported value is the unlocked level count.
            Assert.Contains("[sign-in] report 3 to ", shown);
            Assert.Matches(@"\[sign-in\] leaderboard view: .* = 3", shown);
        }
    }

    [Fact]
    public void Clearing_the_saved_data_removes_progress_and_settings()
    {
        using (var g = Won())
        {
            GameController.isSoundOn = false;
            var list = g.Do("key escape", "key escape", "key escape", "tap Clear data", "tap Start", "look");
            Assert.Contains("button: Level 001 教学关 Best: 0\nbutton: Level 002 横刀立马 (can't be tapped)", list);
            Assert.True(GameController.isSoundOn);
            // Clearing resets progress, turns sound back on and zeroes the open count.
            Assert.Equal(0, GameController.openCount);
        }
    }
}
