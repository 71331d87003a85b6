// The roulette's parts, the stage dressing and the small components, on objects set up as their scenes
// would hold them.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class PartsTests
{
    /// <summary>
    /// Each call makes its own new GameObject with the given name and returns the added component,
    /// so every field wired below points at a separate object.
    /// </summary>
    static T Make<T>(string name) where T : Component => new GameObject(name).AddComponent<T>();

    [Fact]
    public void Roulette_CountdownEndsOnceASpinRestartsItAndSlotsShowTheirPrize()
    {
        // Launch resets prefs and statics and loads the first scene; the one frame lets Manager
        // run before the roulette clock is created.
        var manager = Play.Launch();
        Host.RunFrames(1);
        var clock = Make<CronometerRoulette>("Roulette");
        clock.timeLabel = Make<UILabel>("lbl_Time");
        int ended = 0;
        clock._EndTimeCallback = () => ended++;
        // The last spin is placed so that part of the delay is still left, which keeps the label
        // on; either of two neighbouring readings is accepted because real time passes while the
        // frames run.
        PlayerPrefs.SetString("LastRouletteDate", DateTime.Now.AddMinutes(62 - Controller.DELAY_ROULETTE).ToString());
        Host.RunFrames(2);
        Assert.True(clock.timeLabel.enabled);
        Assert.Contains(clock.timeLabel.text, new[] { "01:59", "02:00" });
        // Now the last spin lies more than a whole delay in the past, so over three frames the
        // label must hide and the end callback must fire exactly once, not once per frame.
        PlayerPrefs.SetString("LastRouletteDate", DateTime.Now.AddMinutes(-1 - Controller.DELAY_ROULETTE).ToString());
        Host.RunFrames(3);
        Assert.False(clock.timeLabel.enabled);
        Assert.Equal(1, ended);
        // Recording a new spin restarts the countdown, and the label comes back on the next frame.
        manager.saveRouletteTransaction();
        Host.RunFrames(1);
        Assert.True(clock.timeLabel.enabled);

        var slot = Make<ItemRoullete>("Item");
        slot.backgroundImage = Make<UI2DSprite>("spr_Background");
        slot.itemImage = Make<UI2DSprite>("spr_Item");
        slot.lblQtt = Make<UILabel>("lbl_Qtt");
        slot.SetInfo(RouletteItens.FullEnergy, 5, 2);
        // Full energy shows its name instead of the quantity, while the id and value are kept as
        // passed.
        Assert.Equal(((int)RouletteItens.FullEnergy, 5, "Full energy"), (slot.itemID, slot.value, slot.lblQtt.text));
        Assert.NotNull(slot.backgroundImage.sprite2D);
        var energy = slot.itemImage.sprite2D;
        Assert.NotNull(energy);
        slot.SetInfo(RouletteItens.Crystal, 20, 1);
        Assert.Equal("20", slot.lblQtt.text);
        // A crystal shows its quantity as the label and swaps the item sprite for a different one.
        Assert.NotSame(energy, slot.itemImage.sprite2D);
        var crystal = slot.itemImage.sprite2D;
        // None still updates the label and id but leaves the previous sprite in place.
        slot.SetInfo(RouletteItens.None, 3, 1);
        Assert.Equal(("3", (int)RouletteItens.None), (slot.lblQtt.text, slot.itemID));
        Assert.Same(crystal, slot.itemImage.sprite2D);
    }

    [Fact]
    public void StageDressing_SpritesAndObjectsByStageActiveByPPCarouselAndSortingByDepth()
    {
        Play.Level(2);
        // This level ID is what makes the components below pick their Praia entries, as the
        // sprite, block type and dressing asserts show.
        Manager.Instance.CurrentLevel.ID = 25;
        // The box is cloned from the game's own prefab, so it already carries the SpriteRenderer
        // and Blocks components that ChanceByStage changes.
        var box = ((GameObject)UnityEngine.Object.Instantiate(Play.Prefab("Game/Pieces/caixa")));
        var bairro = new Sprite { name = "bairro" };
        var praia = new Sprite { name = "praia" };
        box.AddComponent<ChanceByStage>().sprites = new[] { (bairro, Stages.Bairro), (praia, Stages.Praia) }
            .Select(s => new SpriteByStage { sprite = s.Item1, stage = s.Item2 }).ToList();
        var holder = new GameObject("Dressing");
        // The holder stays inactive until its list is assigned, so ChanceGOByStage first runs with
        // the dressings already in place.
        holder.SetActive(false);
        var dressings = new[] { Stages.Bairro, Stages.Praia, Stages.Praia }.Select(s => new GOByStage { stage = s, game = new GameObject(s.ToString()) }).ToList();
        dressings.ForEach(d => d.game.SetActive(false));
        holder.AddComponent<ChanceGOByStage>().gameObjects = dressings;
        holder.SetActive(true);
        Host.RunFrames(1);
        Assert.Same(praia, box.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(BlockFromEnemyType.Coral, box.GetComponent<Blocks>().blockFromEnemyType);
        // Of the two Praia dressings only the first is switched on, and the Bairro one stays off.
        Assert.Equal(new[] { false, true, false }, dressings.Select(d => d.game.activeSelf));

        PlayerPrefs.SetString("Seen", "yes");
        // Each tuple is key, expected value and enableWhenValue; only the case where the stored
        // key holds the expected value and the flag is true stays active, while a wrong value, an
        // unknown key or a false flag all end inactive.
        var shown = new[] { ("Seen", "yes", true), ("Seen", "no", true), ("Other", "yes", true), ("Seen", "yes", false) }.Select(c =>
        {
            var pp = Make<ActiveByPP>("ActiveByPP");
            (pp.key, pp.activeValue, pp.enableWhenValue) = c;
            return pp.gameObject;
        }).ToArray();
        Host.RunFrames(1);
        Assert.Equal(new[] { true, false, false, false }, shown.Select(g => g.activeSelf));

        var layers = new[] { 0f, 4f, 8f }.Select(z =>
        {
            var layer = Make<TweenPosition>("Layer" + z);
            layer.transform.position = new Vector3(1, 2, z);
            return layer.gameObject;
        }).ToList();
        var carousel = Make<CarouselManager>("Carousel");
        carousel.sceneLayers = layers.ToList();
        // Reposition moves the front layer (z 0) to the back of the list: it jumps to y -7.86, z
        // 21 and tweens toward y -1.3, z 17, while each other layer tweens into the spot of the
        // one ahead of it, z 4 to 0 and z 8 to 4.
        carousel.Reposition();
        Assert.Equal(new[] { layers[1], layers[2], layers[0] }, carousel.sceneLayers);
        Assert.Equal(new Vector3(1, -7.86f, 21), layers[0].transform.position);
        Assert.Equal(new Vector3(1, -1.3f, 17), layers[0].GetComponent<TweenPosition>().to);
        Assert.Equal(new Vector3(1, 2, 0), layers[1].GetComponent<TweenPosition>().to);
        Assert.Equal(new Vector3(1, 2, 4), layers[2].GetComponent<TweenPosition>().to);

        var sprites = new[] { 5f, 1f, 3f }.Select(z =>
        {
            var sprite = Make<SpriteRenderer>("Sorted" + z);
            sprite.gameObject.AddComponent<ChangedSortingLayers>();
            sprite.transform.position = new Vector3(0, 0, z);
            return sprite;
        }).ToArray();
        Make<ManagerSortingLayers>("Sorting");
        Host.RunFrames(1);
        // Depths 5, 1 and 3 get Layer0, Layer2 and Layer1, so the nearest sprite (lowest z) gets
        // the highest-numbered layer.
        Assert.Equal(new[] { "Layer0", "Layer2", "Layer1" }, sprites.Select(s => s.sortingLayerName));
        sprites[0].transform.position = new Vector3(0, 0, -1);
        // After the farthest sprite moves to z -1, the frames let the manager sort again, and it
        // now takes Layer2 while the others shift back by one.
        Host.RunFrames(7);
        Assert.Equal(new[] { "Layer2", "Layer1", "Layer0" }, sprites.Select(s => s.sortingLayerName));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void WarnLowMovesAndComboMessages()
    {
        // With only six moves, a single three-cell chain is enough to switch the low-moves warning
        // on.
        Play.Level(1, l => l.MaxMovementQtt = 6);
        var warn = Play.Find<WarnLowMoves>();
        Assert.False(warn.tweener.enabled);
        Play.Drag((3, 2), (3, 1), (3, 0));
        Play.Settle();
        Assert.True(warn.tweener.enabled);

        var combo = Play.Find<ComboMessages>();
        var chain = Play.Chain(5);
        // Holding the finger down keeps the chain open, so the HUD shows the running multiplier
        // for five pieces before anything is released.
        var held = Play.Hold(chain.Select(c => Play.At(c.x, c.y).gameObject).ToArray());
        Assert.Equal("1.5x", Play.Find<GameHudManager>().lblCombo.text);
        Host.Release(held.Last());
        Host.RunFrames(1);
        Assert.True(combo.messageGO.activeSelf);
        Assert.Equal(Localization.Get("SimpleCombo"), combo.lblMessage.text);
        // About forty frames later, the message has hidden again and the combo label has been
        // cleared.
        Host.RunFrames(40);
        Assert.False(combo.messageGO.activeSelf);
        Assert.Equal("", Play.Find<GameHudManager>().lblCombo.text);
        Play.Settle();

        // Without the colour's hero on the team and with an enemy to hit, the balls fly one by one, and the combo
        // still counts the chain.
        Play.Level(2);
        // With every hero switched off, the row of Talrodor pieces has no hero of its colour on
        // the team.
        Manager.Instance.PlayerInformation.Heros.ForEach(h => h.AtiveHero = false);
        foreach (int x in Enumerable.Range(0, 5))
            Play.At(x, 0).ChangeBallsType(Balls.Talrodor);
        Play.Drag(Enumerable.Range(0, 5).Select(x => (x, 0)).ToArray());
        Assert.True(Play.Find<ComboMessages>().messageGO.activeSelf);
        Play.Settle();
        Assert.Empty(Host.Exceptions);
    }
}
