/*
 * Unity scene tests for a set of NGUI-style widgets. Each test starts from Host.NewScene(), builds
 * game objects in code and advances the engine with EngineHost.RunFrame or RunFrames. It then
 * checks positions, atlases, render queues or colours against worked numbers. The local Atlas
 * helper gives the atlas tests sprites whose widths are known, so that layout offsets can be
 * predicted.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class WidgetTests
{
    /// <summary>
    /// Builds a fresh atlas holding one sprite per tuple, all 20 high. With no arguments it returns
    /// an empty atlas, which still counts as its own object for Assert.Same.
    /// </summary>
    static UIAtlas Atlas(params (string name, int width)[] sprites)
    {
        var atlas = new GameObject("Atlas").AddComponent<UIAtlas>();
        foreach (var s in sprites) atlas.spriteList.Add(new UISpriteData { name = s.name, width = s.width, height = 20 });
        return atlas;
    }

    [Fact]
    public void SetItemAtlasPicksTheAtlasByItemType()
    {
        Host.NewScene();
        var select = new GameObject("Item", typeof(UISprite)).AddComponent<GameItemAtlasSelect>();
        // Six separate empty atlases, so each Assert.Same below can tell which slot was picked.
        UIAtlas equip = Atlas(), gem = Atlas(), god = Atlas(), rune = Atlas(), other = Atlas(), expand = Atlas();
        select.GemAtlas = gem; select.GodAtlas = god; select.RuneAtlas = rune; select.OtherAtlas = other;
        select.ExpandType = new List<string> { "3000" };
        select.ExpandAtlas = new List<UIAtlas> { expand };
        UIAtlas Pick(string type) { select.SetItemAtlas(1, type); return select.GetComponent<UISprite>().atlas; }

        // EquipAtlas is still unset here, so type 2010 falls back to OtherAtlas.
        Assert.Same(other, Pick("2010"));
        select.EquipAtlas = equip;
        var expected = new[] { equip, equip, gem, god, god, god, god, god, rune, expand, other };
        var types = new[] { "2010", "2090", "2020", "2070", "4000", "6010", "6020", "6030", "2100", "3000", "9999" };
        Assert.Equal(expected, types.Select(Pick).ToArray());
        // With OtherAtlas cleared, unknown types and even the empty string resolve to the expand
        // atlas.
        select.OtherAtlas = null;
        Assert.Same(expand, Pick("3000"));
        Assert.Same(expand, Pick("9999"));
        Assert.Same(expand, Pick(""));
    }

    [Fact]
    public void MyActLabelLaysOutOneSpritePerCharacterByPivot()
    {
        Host.NewScene();
        UIAtlas atlas = Atlas(("plus", 8), ("n1", 10), ("n2", 12));
        float[] Layout(MyActLabel.MyActPivot pivot)
        {
            var label = new GameObject("Label").AddComponent<MyActLabel>();
            label.FontAtlas = atlas; label.HeadStr = "n"; label.AdditionStr = "plus"; label.Pivot = pivot;
            // Expects one child sprite per character: "+" maps to AdditionStr and each digit to
            // HeadStr plus that digit.
            label.Text("+12");
            Assert.Equal(new[] { "plus", "n1", "n2" }, label.GetComponentsInChildren<UISprite>().Select(s => s.spriteName));
            return Enumerable.Range(0, 3).Select(i => label.transform.GetChild(i).localPosition.x).ToArray();
        }

        // Left gives 0, 10, 22, each step being the width of the digit sprite placed there (10,
        // then 12). Centre and Right are the same row shifted by 11 and 22, which are half and all
        // of the last sprite's Left offset.
        Assert.Equal(new[] { 0f, 10f, 22f }, Layout(MyActLabel.MyActPivot.Left));
        Assert.Equal(new[] { -11f, -1f, 11f }, Layout(MyActLabel.MyActPivot.Centre));
        Assert.Equal(new[] { -22f, -12f, 0f }, Layout(MyActLabel.MyActPivot.Right));
        var last = Object.FindObjectsOfType(typeof(MyActLabel)).Cast<MyActLabel>().Last();
        // Reuses the label's existing children for shorter text.
        last.Text("2");
        // The single child takes n2's atlas width of 12 and is put on the UI layer.
        Assert.Equal(12, last.transform.GetChild(0).GetComponent<UISprite>().width);
        Assert.Equal(LayerMask.NameToLayer("UI"), last.transform.GetChild(0).gameObject.layer);
        // The two leftover children are hidden, not removed, so they stay available to GetChild.
        Assert.False(last.transform.GetChild(1).gameObject.activeSelf || last.transform.GetChild(2).gameObject.activeSelf);
    }

    [Fact]
    public void SwitchingAToggleOnTurnsItsSiblingsOff()
    {
        Host.NewScene();
        var group = new GameObject("Group");
        MyUIToggle[] toggles = Enumerable.Range(0, 3).Select(i =>
        {
            var go = new GameObject("Toggle" + i);
            go.transform.parent = group.transform;
            var toggle = go.AddComponent<MyUIToggle>();
            toggle.backGroundSprite = go.AddComponent<UISprite>();
            // Only toggles with IsCheckChange set act as a group here.
            toggle.IsCheckChange = true;
            return toggle;
        }).ToArray();

        toggles[0].Value = true;
        toggles[1].Value = true;
        Assert.Equal(new[] { false, true, false }, toggles.Select(t => t.Value));
        // The background alpha follows the value: 1 when on and 0 when off.
        Assert.Equal(new[] { 0f, 1f, 0f }, toggles.Select(t => t.backGroundSprite.color.a));
        // No parent component is added by the test, so the group object gains its MyUIToggleParent
        // from the toggles, and it lists all three of them.
        Assert.Equal(3, group.GetComponent<MyUIToggleParent>().GetMyList().Count);
    }

    [Fact]
    public void LostHpNumberStartsAtTheTargetRisesAndParks()
    {
        Host.NewScene();
        Camera game = Host.MainCamera();
        var ui = new GameObject("UI Camera", typeof(Camera)).GetComponent<Camera>();
        ui.orthographic = true;
        // Orthographic UI camera, 360 half-height, into which the world target is projected.
        ui.orthographicSize = 360;
        var target = new GameObject("Monster").transform;
        target.position = new Vector3(3, 1, 10);
        var list = new List<PlayerLostHP>();
        PlayerLostHP Number()
        {
            var hp = new PlayerLostHP();
            hp.Init(new GameObject("Hp", typeof(UILabel)));
            hp.LostHP.InitData(target, ui, game);
            return hp;
        }

        PlayerLostHP kept = Number();
        kept.LostHP.m_list = list;
        kept.LostHP.ParentLostHP = kept;
        // The number starts over the monster: the game camera's viewport x of the target matches
        // the UI camera's viewport x of the label.
        Assert.Equal(game.WorldToViewportPoint(target.position).x, ui.WorldToViewportPoint(kept.Target.transform.position).x, 2);
        float y0 = kept.Target.transform.localPosition.y;
        EngineHost.RunFrame();
        float y1 = kept.Target.transform.localPosition.y;
        EngineHost.RunFrame();
        // The rise is linear, with equal y steps on consecutive frames to 3 decimals.
        Assert.Equal(y1 - y0, kept.Target.transform.localPosition.y - y1, 3);
        Assert.True(y1 > y0);

        // This number is never given a list or parent, unlike kept.
        PlayerLostHP dropped = Number();
        EngineHost.RunFrames(25);
        // After 25 frames, the kept number has parked at the fixed LostHPVector3 and is the only
        // entry in its list.
        Assert.Equal(UILostHpFormTarget.LostHPVector3, kept.Target.transform.localPosition);
        Assert.Equal(new[] { kept }, list);
        // Uses == so Unity's overloaded null check also matches a destroyed object.
        Assert.True(dropped.Target == null);
    }

    [Fact]
    public void MoveSpriteEffectFloatsBackAndForthUntilDisabled()
    {
        Host.NewScene();
        var arrow = new GameObject("Arrow").AddComponent<UIMoveSpriteEffect>();
        var side = new GameObject("Side").AddComponent<UIMoveSpriteEffect>();
        // Direction 1 moves vertically and 3 moves horizontally, both over a distance of 10.
        arrow.StartMove(1, 10);
        side.StartMove(3, 10);
        EngineHost.RunFrames(30);
        // After 30 frames both sit 5 units, half the distance, off the origin. The arrow is back
        // at the same point 60 frames later, at frame 90.
        Host.Near(new Vector3(0, -5, 0), arrow.transform.localPosition, 0.3f);
        Host.Near(new Vector3(-5, 0, 0), side.transform.localPosition, 0.3f);
        EngineHost.RunFrames(60);
        Host.Near(new Vector3(0, -5, 0), arrow.transform.localPosition, 0.3f);

        arrow.gameObject.SetActive(false);
        Vector3 stopped = arrow.transform.localPosition;
        // Once the object is inactive, further frames leave its position unchanged.
        EngineHost.RunFrames(10);
        Assert.Equal(stopped, arrow.transform.localPosition);
    }

    [Fact]
    public void SortBehaviorPutsEffectMaterialsOnThePanelsQueue()
    {
        Host.NewScene();
        var panel = new GameObject("Panel").AddComponent<UIPanel>();
        var widget = new GameObject("Widget").AddComponent<UIWidget>();
        var materials = new List<Material>();
        // One renderer of each kind under the widget, to show that all three are reached.
        foreach (System.Type t in new[] { typeof(ParticleSystem), typeof(MeshRenderer), typeof(SkinnedMeshRenderer) })
        {
            var go = new GameObject(t.Name, t);
            var m = new Material(Shader.Find("Effect"));
            go.GetComponent<Renderer>().sharedMaterials = new[] { m };
            go.transform.parent = widget.transform;
            materials.Add(m);
        }
        UISortBehavior Sort(bool addQueue)
        {
            var sort = new GameObject("Sort").AddComponent<UISortBehavior>();
            sort.initPanel(panel);
            sort.AddQueue = addQueue;
            // The widget whose child renderers get their queue changed.
            sort.widgetInFrontOfMe.Add(widget);
            return sort;
        }

        UISortBehavior behind = Sort(false);
        EngineHost.RunFrame();
        // With AddQueue false, every material ends up on queue 2998.
        Assert.All(materials, m => Assert.Equal(2998, m.renderQueue));
        // Removes the first behaviour so that it cannot overwrite the queue set by the second.
        Object.Destroy(behind.gameObject);
        Sort(true);
        EngineHost.RunFrames(2);
        // With AddQueue true, the same materials land on 3000 instead.
        Assert.All(materials, m => Assert.Equal(3000, m.renderQueue));
    }

    [Fact]
    public void FlashRoundSpinsAndWraps()
    {
        Host.NewScene();
        var round = new GameObject("Round").AddComponent<UIFlashRound>();
        round.RoundNum = 100;
        EngineHost.RunFrames(3);
        // Three frames at RoundNum 100 give 300 degrees.
        Assert.Equal(300, round.transform.localRotation.eulerAngles.z, 2);
        EngineHost.RunFrame();
        // A fourth step would reach 400, yet the angle reads 0 rather than 40, so it resets
        // instead of wrapping modulo 360.
        Assert.Equal(0, round.transform.localRotation.eulerAngles.z, 2);
    }

    [Fact]
    public void FollowUITargetStaysOnItsSideOfTheTarget()
    {
        Host.NewScene();
        var target = new GameObject("Target").transform;
        target.position = new Vector3(7, 8, 0);
        var follow = new GameObject("Tip").AddComponent<UIFollowUITarget>();
        follow.transform.parent = new GameObject("Panel").transform;
        follow.offsetX = 1;
        var sides = new List<Vector3>();
        for (int side = 0; side <= 4; side++)
        {
            // Side 0 to 4 with a distance of 20; offsetX 1 is added on the x axis.
            follow.SetTarget(target, side, 20, 3);
            EngineHost.RunFrame();
            sides.Add(follow.transform.localPosition);
        }

        // Side 0 keeps the target's position. Sides 1 and 2 place it 20 above or below (x = 1).
        // Sides 3 and 4 place it left (-20+1 = -19) or right (20+1 = 21).
        Assert.Equal(new[] { new Vector3(7, 8, 0), new Vector3(1, 20, 0), new Vector3(1, -20, 0), new Vector3(-19, 0, 0), new Vector3(21, 0, 0) }, sides);
        // After the last side, 4, the tip is rotated 180 degrees.
        Assert.Equal(180, follow.transform.localRotation.eulerAngles.z, 2);
    }

    [Fact]
    public void GuideLabelPulsesTheAlphaOrTheOutlineBetweenTheBounds()
    {
        Host.NewScene();
        UILabel Pulse(bool outline)
        {
            var label = new GameObject("Guide").AddComponent<UILabel>();
            var change = label.gameObject.AddComponent<UIGuideLabelChange>();
            // Step of 0.1 per pulse update.
            change.onceNum = 0.1f;
            change.isOutLine = outline;
            return label;
        }
        // Both labels are made in the same frame, so their pulses stay in phase.
        UILabel plain = Pulse(false), outlined = Pulse(true);
        var seen = new List<float>();
        for (int i = 0; i < 16; i++)
        {
            EngineHost.RunFrame();
            seen.Add(plain.color.a);
        }

        // The alpha swings from about 0.4 up to about 1, allowing one step of overshoot at either
        // end.
        Assert.InRange(seen.Min(), 0.39f, 0.5f);
        Assert.InRange(seen.Max(), 1f, 1.11f);
        // The outlined label pulses its outline alpha instead, matching the plain label's alpha,
        // while its text stays opaque.
        Assert.Equal(seen.Last(), outlined.effectColor.a, 3);
        Assert.Equal(1f, outlined.color.a);
    }

    [Fact]
    public void HorizontalTableExpandsTheClickedItem()
    {
        Host.NewScene();
        var table = new GameObject("Table").AddComponent<UIHorizontalTable>();
        table.m_imageObjName = "Image"; table.m_childObjName = "Detail"; table.m_imageWidth = 50; table.m_AllWidth = 200;
        for (int i = 0; i < 3; i++)
        {
            var item = new GameObject("Item" + i);
            item.transform.parent = table.transform;
            new GameObject("Image").transform.parent = item.transform;
            var detail = new GameObject("Detail");
            detail.transform.parent = item.transform;
            detail.SetActive(false);
        }
        table.Reposition();
        // Simulates an NGUI click on the middle item's image.
        table.transform.GetChild(1).FindChild("Image").gameObject.SendMessage("OnClick");
        EngineHost.RunFrames(120);

        // Collapsed items take m_imageWidth (50). The expanded middle item spans m_AllWidth, which
        // pushes the third item from 50 to 250.
        Assert.Equal(new[] { 0f, 50f, 250f }, Enumerable.Range(0, 3).Select(i => table.transform.GetChild(i).localPosition.x));
        // The clicked item's Detail child, hidden at setup, is shown.
        Assert.True(table.transform.GetChild(1).FindChild("Detail").gameObject.activeSelf);
    }
}
