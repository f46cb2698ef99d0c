// Stand-in for Rain World (Assembly-CSharp): the members the plug-in and its host use.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Expedition;
using static MoreSlugcats.MoreSlugcatsEnums.SlugcatStatsName;
using static SlugcatStats.Name;
using Name = SlugcatStats.Name;

public class ExtEnumType { public List<string> entries = new(); }

public record ExtEnum<T> where T : ExtEnum<T>
{
    public static ExtEnumType values = new();
    public string value;

    public ExtEnum(string value, bool register)
    {
        this.value = value;
        if (register && !values.entries.Contains(value))
            values.entries.Add(value);
    }
}

public class SlugcatStats
{
    public record Name : ExtEnum<Name>
    {
        public static readonly Name White = new("White", true), Yellow = new("Yellow", true), Red = new("Red", true), Night = new("Night", true);
        static Name() { }
        public Name(string value, bool register) : base(value, register) { }
    }

    public static string getSlugcatName(Name i) => i.value;
}

namespace MoreSlugcats
{
    public static class MoreSlugcatsEnums
    {
        public static class SlugcatStatsName
        {
            public static Name Gourmand, Artificer, Spear, Rivulet, Saint, Sofanthiel, Slugpup;

            public static void RegisterValues()
            {
                foreach (var field in typeof(SlugcatStatsName).GetFields())
                    field.SetValue(null, new Name(field.Name, true));
            }
        }
    }
}

namespace RWCustom
{
    public static class Custom { }
}

public class ModManager
{
    public static bool MSC, Expedition, CoopAvailable;
    public class Mod { public string id; }
}

public class RainWorld
{
    public bool ExpeditionMode;
    public PlayerProgression progression;

    public RainWorld() => progression = new() { rainWorld = this };

    public void OnModsInit()
    {
        if (ModManager.MSC)
            RegisterValues();
    }

    public void OnModsDisabled(ModManager.Mod[] newlyDisabledMods) { }
}

public class PlayerProgression { public RainWorld rainWorld; }

public class ProcessManager { }

public class SaveState(Name saveStateNumber, PlayerProgression progression)
{
    public Name saveStateNumber = saveStateNumber;
    public PlayerProgression progression = progression;
    public string denPosition;

    public void setDenPosition() => denPosition = progression.rainWorld.ExpeditionMode ? ExpeditionData.startingDen : "SU_C04";
}

public static class AssetManager
{
    public static string ResolveFilePath(string path) => Path.GetFullPath(path);
}

namespace Expedition
{
    public static class ExpeditionData
    {
        public static Name slugcatPlayer = White;
        public static string startingDen = "SU_A43";

        public static List<Name> GetPlayableCharacters() => new[] { White, Yellow, Red }.Concat(ModManager.MSC ? new[] { Gourmand, Artificer, Spear, Rivulet, Saint } : new Name[0]).ToList();
    }

    public static class ExpeditionGame { public static List<Name> playableCharacters = new(); }

    public static class ExpeditionProgression
    {
        /// <summary>
        /// Here only White and Yellow count as unlocked whatever the save holds, whereas the game's
        /// own check reads unlock progress for the others.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CheckUnlocked(ProcessManager manager, Name slugcat) => slugcat == White || slugcat == Yellow;
    }
}
