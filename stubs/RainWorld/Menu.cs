// Stand-in for Rain World's Expedition menu and its character page.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Expedition;
using UnityEngine;

namespace Menu;

public class Menu
{
    /// <summary>
    /// Translate returns its text unchanged here, whereas the game looks the text up for the
    /// current language.
    /// </summary>
    public string Translate(string s) => s;
}

public class ExpeditionMenu : Menu
{
    public CharacterSelectPage characterSelect;

    public ExpeditionMenu()
    {
        ExpeditionGame.playableCharacters = ExpeditionData.GetPlayableCharacters();
        characterSelect = new CharacterSelectPage(this, null, default);
    }
}

public class MenuObject(Menu menu, MenuObject owner, Vector2 pos)
{
    public Menu menu = menu;
    public Vector2 pos = pos;
    public List<MenuObject> subObjects = new();
    public virtual void Singal(MenuObject sender, string message) { }
}

public class MenuLabel { public string text; }

public class MenuIllustration(Menu menu, MenuObject owner, string folderName, string fileName, Vector2 pos, bool crispPixels, bool anchorCenter) : MenuObject(menu, owner, pos)
{
    public string fileName = fileName;
}

public class SimpleButton(Menu menu, MenuObject owner, string displayText, string singalText, Vector2 pos, Vector2 size) : MenuObject(menu, owner, pos)
{
    public string signalText = singalText;
}

public class SelectOneButton(Menu menu, MenuObject owner, string displayText, string signalText, Vector2 pos, Vector2 size, SelectOneButton[] buttonArray, int buttonArrayIndex) : SimpleButton(menu, owner, displayText, signalText, pos, size)
{
    public bool locked;
}

public class MenuScene
{
    public enum SceneID { Landscape_SH }
}

public class CharacterSelectPage : MenuObject
{
    public SelectOneButton[] slugcatButtons;
    public MenuIllustration[] slugcatPortraits;
    public MenuLabel slugcatName = new(), slugcatDescription = new();
    public MenuScene.SceneID? slugcatScene;

    public CharacterSelectPage(Menu menu, MenuObject owner, Vector2 pos) : base(menu, owner, pos)
    {
        var characters = ExpeditionGame.playableCharacters;
        int count = characters.Count;
        Vector2 size = new(94f, 94f);
        slugcatButtons = new SelectOneButton[count];
        slugcatPortraits = new MenuIllustration[count];
        for (int i = 0; i < count; i++)
        {
            if (i < 8)
                slugcatButtons[i] = new SelectOneButton(menu, this, "", "SLUG-" + i, i < 3 ? new Vector2(525f + 110f * i, 520f) : new Vector2(110f * (float)(i - 3) + 415f, 410f), size, slugcatButtons, i);
            subObjects.Add(slugcatButtons[i]);
            slugcatPortraits[i] = GetSlugcatPortrait(characters[i], slugcatButtons[i].pos + new Vector2(5f, 5f));
            slugcatButtons[i].locked = !ExpeditionProgression.CheckUnlocked(null, characters[i]);
        }
        UpdateSelectedSlugcat(characters.IndexOf(ExpeditionData.slugcatPlayer));
    }

    public override void Singal(MenuObject sender, string message)
    {
        if (message.StartsWith("SLUG-") && int.TryParse(message.Substring(5), out int num))
            UpdateSelectedSlugcat(num);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public MenuIllustration GetSlugcatPortrait(SlugcatStats.Name slugcat, Vector2 pos) => new(menu, this, "illustrations", "multiplayerportrait01-" + slugcat.value, pos, true, true);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateSelectedSlugcat(int num)
    {
        ExpeditionData.slugcatPlayer = ExpeditionGame.playableCharacters[num];
        slugcatName.text = menu.Translate(SlugcatStats.getSlugcatName(ExpeditionData.slugcatPlayer));
        slugcatDescription.text = menu.Translate("An expedition as " + slugcatName.text + ".");
        slugcatScene = null;
    }
}
