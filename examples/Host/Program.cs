// The host's part, as BepInEx and Rain World play it: loads plug-ins, inits mods, shows the character page, takes lines.
using System.Reflection;
using BepInEx;
using Expedition;
using Menu;

// Each .dll argument is loaded and every BepInPlugin type in it is created and enabled through
// dynamic, so plug-ins hook before mods init; --msc and --coop set flags, and any other argument
// registers a slugcat name.
foreach (var arg in args)
    if (arg.EndsWith(".dll"))
        foreach (var type in Assembly.LoadFrom(arg).GetTypes().Where(t => t.IsDefined(typeof(BepInPlugin))))
            ((dynamic)Activator.CreateInstance(type)).OnEnable();
    else if (arg == "--msc")
        ModManager.MSC = true;
    else if (arg == "--coop")
        ModManager.CoopAvailable = true;
    else
        new SlugcatStats.Name(arg, true);
ModManager.Expedition = true;
RainWorld rainWorld = new() { ExpeditionMode = true };
rainWorld.OnModsInit();
CharacterSelectPage page = new ExpeditionMenu().characterSelect;
// The empty first line falls to the last branch, so the page prints once before any input; the
// loop ends when ReadLine gives null at end of input.
for (string line = ""; line != null; line = Console.ReadLine())
    if (line == "start")
    {
        SaveState save = new(ExpeditionData.slugcatPlayer, rainWorld.progression);
        save.setDenPosition();
        Console.WriteLine("den: " + save.denPosition);
    }
    else if (line.StartsWith("disable "))
    {
        rainWorld.OnModsDisabled(new[] { new ModManager.Mod { id = line.Substring(8) } });
        Console.WriteLine("selected: " + ExpeditionData.slugcatPlayer.value);
    }
    else
    {
        page.Singal(null, line);
        // Buttons parked at x 3000 are off the shown page and are not printed.
        for (int i = 0; i < page.slugcatButtons.Length; i++)
            if (page.slugcatButtons[i].pos.x != 3000f)
                Console.WriteLine($"{i} {ExpeditionGame.playableCharacters[i].value} {page.slugcatButtons[i].pos} locked={page.slugcatButtons[i].locked} {page.slugcatPortraits[i].fileName}");
        Console.WriteLine($"{page.slugcatName.text}: {page.slugcatDescription.text} {page.slugcatScene}");
    }
