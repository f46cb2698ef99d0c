// Stand-in for SlugBase, the mod that adds slugcats from slugbase/*.json.
using System.Collections.Generic;
using System.IO;
using BepInEx;
using Newtonsoft.Json.Linq;
using Name = SlugcatStats.Name;

namespace SlugBase
{
    public class SlugBaseCharacter(JObject json)
    {
        internal static readonly Dictionary<Name, SlugBaseCharacter> all = new();
        internal readonly JObject json = json;
        public string DisplayName => (string)json["name"];
        public string Description => (string)json["description"];
        public static SlugBaseCharacter Get(Name name) => all.TryGetValue(name, out var character) ? character : null;
    }
}

namespace SlugBase.Features
{
    [BepInPlugin("slime-cubed.slugbase", "SlugBase", "2.0.0")]
    public class FeatureHooks : BaseUnityPlugin
    {
        public void OnEnable()
        {
            foreach (var file in Directory.CreateDirectory("slugbase").GetFiles("*.json"))
            {
                JObject json = JObject.Parse(File.ReadAllText(file.FullName));
                SlugBaseCharacter.all[new Name((string)json["id"], true)] = new SlugBaseCharacter(json);
            }
            On.SaveState.ctor += SaveState_ctor;
            On.SaveState.setDenPosition += SaveState_setDenPosition;
        }

        static void SaveState_ctor(On.SaveState.orig_ctor orig, SaveState self, Name saveStateNumber, PlayerProgression progression)
        {
            orig(self, saveStateNumber, progression);
            self.setDenPosition();
        }

        static void SaveState_setDenPosition(On.SaveState.orig_setDenPosition orig, SaveState self)
        {
            orig(self);
            self.denPosition = (string)SlugBaseCharacter.Get(self.saveStateNumber)?.json["features"]?["start_room"] ?? self.denPosition;
        }
    }
}
