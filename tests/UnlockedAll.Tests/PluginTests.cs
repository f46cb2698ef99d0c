using System;
using System.IO;
using System.Linq;
using Expedition;
using ExpeditionEx;
using Menu;
using UnityEngine;
using Xunit;

public class PluginTests
{
    const string Modded = "Cat0 Cat1 Cat2 Cat3 Cat4 Cat5 Cat6 Cat7 Cat8 Cat9 Cat10 Cat11 prpcat";
    static readonly StringWriter log = new();
    static readonly RainWorld rainWorld = new();

    // as the host: BepInEx enables the plug-in, then the game inits its mods, one of which registers slugcats and fails
    static PluginTests()
    {
        Console.SetOut(log);
        Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
        Directory.CreateDirectory("illustrations");
        foreach (var file in new[] { "41-Cat0", "11-Cat0", "21-Cat1", "41-White" })
            File.Create("illustrations/multiplayerportrait" + file + ".png").Close();
        On.RainWorld.OnModsInit += (orig, self) =>
        {
            orig(self);
            foreach (var name in (Modded + " JollyPLAYER PRPcat").Split(' '))
                new SlugcatStats.Name(name, true);
            throw new Exception("another mod");
        };
        new Plugin().OnEnable();
        ModManager.MSC = true;
        rainWorld.OnModsInit();
        rainWorld.OnModsInit();
    }

    static CharacterSelectPage Open(bool coop = false)
    {
        ModManager.MSC = true;
        ModManager.CoopAvailable = coop;
        return new ExpeditionMenu(new ProcessManager(rainWorld)).characterSelect;
    }

    static Vector2 Button(CharacterSelectPage page, string signal) => page.subObjects.OfType<SimpleButton>().Single(b => b.signalText == signal).pos;

    [Fact]
    public void LoadsOnceAndSurvivesAnotherModFailing()
    {
        Assert.Equal(2, log.ToString().Split("mod inited").Length);
        Assert.Contains("Another mod init failed", log.ToString());
        Assert.DoesNotContain("IL hook", log.ToString());
    }

    [Fact]
    public void PlayableListIsEverySlugcatButPlayersNightAndPRP() =>
        Assert.Equal("White Yellow Red Gourmand Artificer Spear Rivulet Saint Sofanthiel Slugpup " + Modded, string.Join(" ", ExpeditionData.GetPlayableCharacters().Select(n => n.value)));

    [Fact]
    public void ModdedSlugcatsAreUnlockedAndTheGamesOwnKeepItsRule()
    {
        Assert.Equal("__LLLLLL___", string.Concat(Open().slugcatButtons.Take(11).Select(b => b.locked ? 'L' : '_')));
        ModManager.MSC = false;
        Assert.True(ExpeditionProgression.CheckUnlocked(null, MoreSlugcats.MoreSlugcatsEnums.SlugcatStatsName.Saint));
    }

    [Fact]
    public void SecondRowIsCentredUpToTenAndTheRestOffScreen()
    {
        var page = Open();
        for (int i = 3; i < 23; i++)
        {
            var pos = i < 13 ? new Vector2(110f * i - 190f, 410f) : new Vector2(3000f, 3000f);
            Assert.Equal((pos, pos + new Vector2(5f, 5f)), (page.slugcatButtons[i].pos, page.slugcatPortraits[i].pos));
        }
    }

    [Fact]
    public void PageButtonsStepThroughPagesOfTenAndWrapAround()
    {
        Assert.Equal(new Vector2(340f, 550f), Button(Open(true), "PP"));
        var page = Open();
        Assert.Equal((new Vector2(975f, 550f), new Vector2(440f, 550f)), (Button(page, "NP"), Button(page, "PP")));
        foreach (var (signal, shown) in new[] { ("NP", 13), ("NP", 3), ("PP", 13) })
        {
            page.Singal(null, signal);
            Assert.Equal((new Vector2(140f, 410f), new Vector2(3000f, 3000f)), (page.slugcatButtons[shown].pos, page.slugcatButtons[16 - shown].pos));
        }
    }

    [Fact]
    public void SelectedSlugcatShowsItsNameAndDescription()
    {
        var page = Open();
        foreach (var (signal, name, description) in new[] { ("SLUG-8", "Sofanthiel", "Thanks Robin."), ("SLUG-9", "Slugpup", "Why you want to play this?"), ("SLUG-99", "prpcat", ""), ("SLUG-0", "White", "An expedition as White.") })
        {
            page.Singal(null, signal);
            Assert.Equal((name, description, name, name == "Sofanthiel"), (page.slugcatName.text, page.slugcatDescription.text, ExpeditionData.slugcatPlayer.value, page.slugcatScene == MenuScene.SceneID.Landscape_SH));
        }
    }

    [Fact]
    public void ModdedSlugcatShowsItsPortraitFromTheGameFolder()
    {
        var page = Open();
        Assert.Equal("01-White 41-Cat0 21-Cat1 01-Cat2", string.Join(" ", new[] { 0, 10, 11, 12 }.Select(i => page.slugcatPortraits[i].fileName.Substring(19))));
    }

    [Fact]
    public void DisablingThePlugInSendsAModdedSelectionBackToWhite()
    {
        foreach (var (selected, mod, after) in new[] { ("Cat3", "othermod", "Cat3"), ("Red", "expeditionformod", "Red"), ("Cat3", "expeditionformod", "White") })
        {
            ExpeditionData.slugcatPlayer = new SlugcatStats.Name(selected, false);
            rainWorld.OnModsDisabled(new[] { new ModManager.Mod { id = mod } });
            Assert.Equal(after, ExpeditionData.slugcatPlayer.value);
        }
    }
}
