/*
 * Sets up the plug-in beside the stub SlugBase as the host would, then checks the Expedition
 * character list, locks, layout, paging, names, disabling a mod and the SlugBase den. All setup
 * runs once in the static constructor: console output goes to a shared log, portrait and SlugBase
 * files are written, a failing OnModsInit hook is added, SlugBase then the plug-in are enabled,
 * and mods init twice with MSC on. Each Open builds a fresh page, but the selected slugcat and
 * ExpeditionMode carry over between facts.
 */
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
    /// <summary>
    /// Twelve names the throwing hook registers; PlayableList expects them last, in this order,
    /// while JollyPLAYER and PRPcat, registered with them, stay out.
    /// </summary>
    const string Modded = "Cat0 Cat1 Cat2 Cat3 Cat4 Cat5 Cat6 Cat7 Cat8 Cat9 Cat10 prpcat";
    static readonly StringWriter log = new();
    static readonly RainWorld rainWorld = new();

    // as the host: plug-ins enabled, then mods init; one registers slugcats and fails
    static PluginTests()
    {
        Console.SetOut(log);
        Directory.CreateDirectory("illustrations");
        Directory.CreateDirectory("slugbase");
        foreach (var file in new[] { "41-Cat0", "21-Cat1" })
            File.Create("illustrations/multiplayerportrait" + file + ".png").Close();
        File.WriteAllText("slugbase/gourmet.json", "{'id':'Gourmet','name':'The Gourmet','description':'Eats.<LINE>Sleeps.','features':{'start_room':'GW_S01'}}");
        // Added before the plug-in enables, so in the stub's chain it runs inside any OnModsInit
        // hook the plug-in adds; it calls orig, registers names, then throws, and an exception
        // escaping OnModsInit would fail the type's initialization.
        On.RainWorld.OnModsInit += (orig, self) =>
        {
            orig(self);
            foreach (var name in (Modded + " JollyPLAYER PRPcat").Split(' '))
                new SlugcatStats.Name(name, true);
            throw new Exception("another mod");
        };
        new SlugBase.Features.FeatureHooks().OnEnable();
        new Plugin().OnEnable();
        ModManager.MSC = true;
        // Load expects the text mod inited once, so the second init must not log it again.
        rainWorld.OnModsInit();
        rainWorld.OnModsInit();
    }

    static CharacterSelectPage Open() => new ExpeditionMenu().characterSelect;

    [Fact]
    public void Load()
    {
        Assert.Equal(2, log.ToString().Split("mod inited").Length);
        Assert.Contains("Another mod init failed", log.ToString());
    }

    [Fact]
    public void PlayableList() => Assert.Equal("White Yellow Red Gourmet Gourmand Artificer Spear Rivulet Saint Sofanthiel Slugpup " + Modded, string.Join(" ", ExpeditionData.GetPlayableCharacters().Select(n => n.value)));

    /// <summary>
    /// Indexes 0 to 10: White, Yellow, Gourmet, Sofanthiel and Slugpup open, Red and Gourmand to
    /// Saint locked, though the stub's check opens only White and Yellow.
    /// </summary>
    [Fact]
    public void Unlock() => Assert.Equal("__L_LLLLL__", string.Concat(Open().slugcatButtons.Take(11).Select(b => b.locked ? 'L' : '_')));

    [Fact]
    public void Layout()
    {
        var page = Open();
        // Indexes 3 to 12 form one row at y 415, index 3 at x 145 and each next 110 further; 13 to
        // 22 sit at 3000 plus the 5 by 5 portrait offset.
        for (int i = 3; i < 23; i++)
            Assert.Equal(i < 13 ? new Vector2(110f * i - 185f, 415f) : new Vector2(3005f, 3005f), page.slugcatPortraits[i].pos);
    }

    [Fact]
    public void Pages()
    {
        var page = Open();
        Assert.Equal(new[] { ("NP", new Vector2(975f, 550f)), ("PP", new Vector2(440f, 550f)) }, page.subObjects.OfType<SimpleButton>().Where(b => b is not SelectOneButton).Select(b => (b.signalText, b.pos)));
        // Twenty slugcats from index 3 make two pages of ten: NP shows 13 and hides 3, NP again
        // wraps to 3, PP returns to 13; 16 minus shown gives the other button.
        foreach (var (signal, shown) in new[] { ("NP", 13), ("NP", 3), ("PP", 13) })
        {
            page.Singal(null, signal);
            Assert.Equal((new Vector2(140f, 410f), new Vector2(3000f, 3000f)), (page.slugcatButtons[shown].pos, page.slugcatButtons[16 - shown].pos));
        }
    }

    [Fact]
    public void Names()
    {
        var page = Open();
        // SLUG-99 lies past the 23 entries and is expected to select the last, prpcat, with an
        // empty description; only Sofanthiel gets the Landscape_SH scene.
        foreach (var (signal, name, description) in new[] { ("SLUG-9", "Sofanthiel", "Thanks Robin."), ("SLUG-99", "prpcat", ""), ("SLUG-0", "White", "An expedition as White.") })
        {
            page.Singal(null, signal);
            Assert.Equal((name, description, name == "Sofanthiel"), (page.slugcatName.text, page.slugcatDescription.text, page.slugcatScene == MenuScene.SceneID.Landscape_SH));
        }
    }

    [Fact]
    public void Portraits()
    {
        var page = Open();
        Assert.Equal("41-Cat0 21-Cat1 01-Cat2", string.Join(" ", new[] { 11, 12, 13 }.Select(i => page.slugcatPortraits[i].fileName.Substring(19))));
    }

    [Fact]
    public void Disable()
    {
        foreach (var (selected, mod, after) in new[] { ("Cat3", "othermod", "Cat3"), ("Red", "expeditionformod", "Red"), ("Cat3", "expeditionformod", "White") })
        {
            ExpeditionData.slugcatPlayer = new SlugcatStats.Name(selected, false);
            rainWorld.OnModsDisabled(new[] { new ModManager.Mod { id = mod } });
            Assert.Equal(after, ExpeditionData.slugcatPlayer.value);
        }
    }

    [Fact]
    public void SlugBaseSaveFix()
    {
        Assert.Contains("fix slugbase", log.ToString());
        ModManager.Expedition = true;
        // In Expedition mode the den stays null after construction and setDenPosition then gives
        // startingDen SU_A43, not Gourmet's room; outside it, GW_S01 is set at construction.
        foreach (var (expedition, made, den) in new[] { (true, null, "SU_A43"), (false, "GW_S01", "GW_S01") })
        {
            rainWorld.ExpeditionMode = expedition;
            var save = new SaveState(new SlugcatStats.Name("Gourmet", false), rainWorld.progression);
            Assert.Equal(made, save.denPosition);
            save.setDenPosition();
            Assert.Equal(den, save.denPosition);
        }
    }

    [Fact]
    public void SlugBaseNames()
    {
        var page = Open();
        page.Singal(null, "SLUG-3");
        Assert.Equal(("The Gourmet", "Eats." + Environment.NewLine + "Sleeps."), (page.slugcatName.text, page.slugcatDescription.text));
    }
}
