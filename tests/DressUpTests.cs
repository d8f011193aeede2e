/*
 * Drives the game's dress-up and decoration shops end to end through the test host and checks
 * gold, ownership, worn outfit textures, room textures, reported events and what survives
 * TestGame.Restart. The helpers pick item cells by their position under the shared Items list and
 * read what the skeleton and room sprites show. ClickItem lets 0.2 seconds of game time pass after
 * each click, so the asserts see the outcome. Six of the seven tests begin with TestGame.Start,
 * and the last one checks PlayerDressInfo on its own.
 */
using System.Linq;
using MiniFramework;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;
using Xunit;

// [Dress-up]: the outfit and room shops, the dress model and the guide's end.
public class DressUpTests
{
    /// <summary>
    /// The list container that both shops fill. Item(i) counts its children, so an index is the
    /// cell's place in the list.
    /// </summary>
    const string Items = "DressUpView/DressNode/DressItemScrollView/Viewport/Content";

    // The item cells all carry the view's name, so they are told apart by their place.
    static GameObject Item(int i) { return Host.Find(Items).transform.GetChild(i).gameObject; }
    /// <summary>
    /// Reads activeSelf, the child's own flag, so the answer does not depend on whether a parent is
    /// hidden.
    /// </summary>
    static bool ItemShows(int i, string child) { return Item(i).transform.Find(child).gameObject.activeSelf; }

    static void ClickItem(int i)
    {
        Pointer.Click(Item(i));
        // Advances 0.2 seconds of game time after the click, so what the click sets off has run
        // before the caller asserts.
        TestGame.Run(0.2f);
    }

    static string Worn(string slot)
    {
        // The name of the texture on the slot's current attachment material tells which outfit
        // piece is worn. A missing slot or attachment makes this throw, which fails the test.
        var skeleton = SpineAttachmentChange2.ins.GetComponent<SkeletonAnimator>().skeleton;
        return skeleton.FindSlot(slot).Attachment.GetMaterial().mainTexture.name;
    }

    static string Room(string part)
    {
        // Room parts live under "1001/room/decoration" of the dress model's root. The shown
        // texture is the material's "_TargetTex", not its main texture.
        var renderer = SpineAttachmentChange2.ins.transform.root.Find("1001/room/decoration/" + part).GetComponent<SpriteRenderer>();
        return renderer.material.GetTexture("_TargetTex").name;
    }

    [Fact]
    public void OutfitsAreShownBoughtUnlockedByVideoAndEquippedAndKeptAfterARestart()
    {
        TestGame.Start();
        UserData.Single.gold = 300;
        TestGame.Click("HomeView/DressButton");
        Assert.Equal(new[] { "cloth", "hair", "shoes" },
            Host.Find("DressUpView/DressNode/DressTypeScrollView/Viewport/Content").transform.children.Select(c => c.gameObject.name));
        Assert.Equal("icon_fuzhuang", Host.Find("DressUpView/DressNode/DressTypeScrollView/Viewport/Content/cloth/Image").GetComponent<Image>().sprite.name);
        // The clothes tab lists 11 cells. Cell 0 is equipped and shows no price, cell 1 costs 200,
        // and cell 2 shows the free icon of a video item.
        Assert.Equal(11, Host.Find(Items).transform.childCount);
        Assert.Equal("cloth_02", Item(1).transform.Find("Icon").GetComponent<Image>().sprite.name);
        Assert.True(ItemShows(0, "EquipFlag"));
        Assert.False(ItemShows(0, "PriceNode"));
        Assert.Equal("200", Item(1).transform.Find("PriceNode/Price").GetComponent<Text>().text);
        Assert.True(ItemShows(2, "PriceNode/FreeIcon"));
        Assert.Equal("cloth01_body01", Worn("body01"));

        // With 300 gold, cell 3 cannot be bought. The shortage window opens, and both gold and
        // ownership stay as they were.
        ClickItem(3);
        Assert.True(UIManager.IsActiveWindow<CoinNotEnoughView>());
        Assert.Equal(300, UserData.Single.gold);
        Assert.False(UserData.Single.CheckIsOwn("cloth_04"));
        TestGame.Click("CoinNotEnoughView/Close");

        // Buying cell 1 takes 300 - 200 = 100 gold, updates the gold label, equips the piece and
        // swaps the body texture.
        ClickItem(1);
        Assert.Equal(100, UserData.Single.gold);
        Assert.Equal("100", Host.Find("GoldView/con/Text").GetComponent<Text>().text);
        Assert.True(UserData.Single.CheckIsOwn("cloth_02"));
        Assert.True(ItemShows(1, "EquipFlag"));
        Assert.Equal("cloth02_body01", Worn("body01"));
        Assert.True(TestGame.Reported("source_context=DressSkin"));

        // A video cell becomes owned and is worn only after the reported video completion.
        ClickItem(2);
        Assert.True(TestGame.Reported("rewarded video GetSkin_shop completed"));
        Assert.True(UserData.Single.CheckIsOwn("cloth_03"));
        Assert.Equal("cloth03_arml01", Worn("arml01"));

        // Tapping the owned cell 0 equips it again without spending anything. The equip index is
        // one more than the cell's place, so cell 0 gives 1.
        ClickItem(0);
        Assert.Equal(1, UserData.Single.GetEquipDressIndex(UserData.DressType.cloth));
        Assert.Equal("cloth01_body04", Worn("body04"));
        Assert.Equal(100, UserData.Single.gold);

        TestGame.Click("DressUpView/DressNode/Close");
        Assert.True(TestGame.Until(() => UIManager.IsActiveWindow<HomeView>() && !UIManager.IsActiveWindow<DressUpView>()));

        // After the restart, the purchases and 100 gold remain and cloth01 is worn. That means the
        // last equip was saved, not the last purchase. Cell 1 now shows no price because it is
        // owned.
        TestGame.Restart();
        Assert.True(UserData.Single.CheckIsOwn("cloth_02") && UserData.Single.CheckIsOwn("cloth_03"));
        Assert.False(UserData.Single.CheckIsOwn("cloth_04"));
        Assert.Equal(100, UserData.Single.gold);
        Assert.Equal("cloth01_body01", Worn("body01"));
        TestGame.Click("HomeView/DressButton");
        Assert.True(ItemShows(0, "EquipFlag"));
        Assert.False(ItemShows(1, "PriceNode"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ASwappedPartsOldMaterialIsDestroyedAndClearingItBringsBackTheSetupLook()
    {
        TestGame.Start();
        UserData.Single.gold = 300;
        var skeleton = SpineAttachmentChange2.ins.GetComponent<SkeletonAnimator>();
        var body = skeleton.skeleton.FindSlot("body01");
        var old = body.Attachment.GetMaterial();
        TestGame.Click("HomeView/DressButton");
        ClickItem(1);
        Assert.Equal("cloth02_body01", Worn("body01"));
        // Comparing with null goes through UnityEngine.Object equality, under which a destroyed
        // object equals null. So this checks that the replaced material was destroyed.
        Assert.True(old == null);

        // Passing null as the texture brings back the setup material, the first material of the
        // skeleton data's first atlas.
        SpineAttachmentChange2.ins.ChangeTexture("body01", null);
        Assert.Same(skeleton.SkeletonDataAsset.atlasAssets[0].materials[0], body.Attachment.GetMaterial());

        // The other swapper, on the same model.
        var change = new GameObject("change").AddComponent<SpineAttachmentChange>();
        var hair = Resources.Load<Texture2D>("clothes/hair/cloth02_hair");
        change.ChangeTexture(skeleton.Skeleton, skeleton.GetComponent<MeshRenderer>(), "hair", hair);
        old = skeleton.skeleton.FindSlot("hair").Attachment.GetMaterial();
        // The second swap with the same texture must destroy the material made by the first. A
        // further 0.1 seconds runs before the check.
        change.ChangeTexture(skeleton.Skeleton, skeleton.GetComponent<MeshRenderer>(), "hair", hair);
        TestGame.Run(0.1f);
        Assert.True(old == null);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void DecorationsChangeTheRoomAndClosingSavesEachType()
    {
        TestGame.Start();
        // 200 gold buys exactly the curtain in cell 1, leaving 0. That makes the sofa in cell 1
        // unaffordable later on.
        UserData.Single.gold = 200;
        TestGame.Click("HomeView/DecorationButton");
        Assert.Equal(new[] { "curtain", "wall", "ground", "sofa", "light", "table", "carpet" },
            Host.Find("DressUpView/DressNode/DressTypeScrollView/Viewport/Content").transform.children.Select(c => c.gameObject.name));
        Assert.Equal("curtain_01", Room("curtain"));

        ClickItem(1);
        Assert.Equal(0, UserData.Single.gold);
        Assert.Equal("curtain_02", Room("curtain"));
        Assert.True(TestGame.Reported("source_context=DressFurniture"));

        TestGame.Click("DressUpView/DressNode/DressTypeScrollView/Viewport/Content/sofa");
        ClickItem(2);
        Assert.True(TestGame.Reported("rewarded video GetFurniture_shop completed"));
        Assert.Equal("sofa_03", Room("sofa"));

        ClickItem(1);
        Assert.True(UIManager.IsActiveWindow<CoinNotEnoughView>());
        Assert.False(UserData.Single.CheckIsOwn("sofa_02"));
        TestGame.Click("CoinNotEnoughView/Close");

        TestGame.Click("DressUpView/DressNode/Close");
        // Closing reports one save for each of the seven types with its current key, including the
        // types left at _01.
        foreach (var key in new[] { "curtain_02", "wall_01", "ground_01", "sofa_03", "light_01", "table_01", "carpet_01" })
            Assert.True(TestGame.Reported("saveFurniture " + key), key);
        Assert.True(TestGame.Until(() => UIManager.IsActiveWindow<HomeView>()));

        TestGame.Restart();
        Assert.Equal("curtain_02", Room("curtain"));
        Assert.Equal("sofa_03", Room("sofa"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void OpeningDecorationEndsTheGuideForGood()
    {
        TestGame.Start();
        UserData.Single.gold = 200;
        // The restart right after Start brings up the guide, whose Image is checked next.
        TestGame.Restart();
        Assert.True(TestGame.Shown("GuidView/Image"));

        TestGame.Click("HomeView/DressButton");
        // The outfit shop only hides the guide's image while it is open. The decoration shop below
        // hides the whole guide, and the guide is no longer active after the next restart.
        Assert.False(TestGame.Shown("GuidView/Image"));
        TestGame.Click("DressUpView/DressNode/Close");
        Assert.True(TestGame.Until(() => UIManager.IsActiveWindow<HomeView>()));
        Assert.True(TestGame.Shown("GuidView/Image"));

        TestGame.Click("HomeView/DecorationButton");
        Assert.False(TestGame.Shown("GuidView"));
        TestGame.Click("DressUpView/DressNode/Close");
        Assert.True(TestGame.Until(() => UIManager.IsActiveWindow<HomeView>()));
        Assert.False(TestGame.Shown("GuidView"));

        TestGame.Restart();
        Assert.False(UIManager.IsActiveWindow<GuidView>());
    }

    [Fact]
    public void AVideoItemIsOwnedOnlyAfterTheVideoPlaysAndAFailedOneCanBeTappedAgain()
    {
        TestGame.Start();
        TestGame.Click("HomeView/DressButton");
        // With no network the video fails: the cell stays unowned and a message box shows. After
        // reachability returns, the same cell can be tapped again.
        Engine.Reachability = NetworkReachability.NotReachable;
        ClickItem(2);
        Assert.False(UserData.Single.CheckIsOwn("cloth_03"));
        Assert.True(TestGame.Shown("MessageBox"));

        Engine.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        ClickItem(2);
        Assert.True(UserData.Single.CheckIsOwn("cloth_03"));
        ClickItem(4);
        Assert.True(UserData.Single.CheckIsOwn("cloth_05"));
        // Cell 4 gives equip index 5, which is its place plus one.
        Assert.Equal(5, UserData.Single.GetEquipDressIndex(UserData.DressType.cloth));

        TestGame.Click("DressUpView/DressNode/Close");
        Assert.True(TestGame.Until(() => UIManager.IsActiveWindow<HomeView>()));
        TestGame.Click("HomeView/DecorationButton");
        TestGame.Click("DressUpView/DressNode/DressTypeScrollView/Viewport/Content/sofa");
        Engine.Reachability = NetworkReachability.NotReachable;
        ClickItem(2);
        Assert.False(UserData.Single.CheckIsOwn("sofa_03"));
        Engine.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        ClickItem(2);
        Assert.True(UserData.Single.CheckIsOwn("sofa_03"));
        Assert.Equal("sofa_03", Room("sofa"));
    }

    [Fact]
    public void ComingBackToTheDressSceneBuildsTheModelAndCameraAgain()
    {
        TestGame.Start();
        var first = SpineAttachmentChange2.ins;
        // Loading the dress scene a second time replaces the model's instance. The single-root
        // checks show that the first load's model and camera did not survive next to the new ones.
        API.LoadSceneAnysc(API.Scene.DRESSSCENE, API.LoadDress);
        Assert.True(TestGame.Until(() => SpineAttachmentChange2.ins != first));
        TestGame.Run(0.2f);
        Assert.Single(Engine.Roots(), g => g.name == "Dress(Clone)");
        Assert.Single(Engine.Roots(), g => g.name == "DressCamera");
        TestGame.Click("HomeView/DressButton");
        Assert.True(UIManager.IsActiveWindow<DressUpView>());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void DressInfoEquipsOneItemPerTypeNamedWithTwoDigits()
    {
        var info = new PlayerDressInfo();
        // A fresh PlayerDressInfo gives an empty name for a type that has nothing equipped.
        Assert.Equal(string.Empty, info.GetEquipConfigName(UserData.DressType.hair));
        info.AddEquipDress("hair_10");
        Assert.Equal("hair_10", info.GetEquipConfigName(UserData.DressType.hair));
        // A second hair replaces the first, since each type holds one item. Its two-digit suffix
        // "03" is read back as index 3.
        info.AddEquipDress("hair_03");
        Assert.Equal("hair_03", info.GetEquipConfigName(UserData.DressType.hair));
        Assert.Equal(3, info.GetEquipIndex("hair"));
    }
}
