/*
 * Xunit facts that pin down rules in the game's own framework and tables: how UIManager reuses or
 * reloads windows, how MsgHandle and TimerManager behave when a handler removes listeners or
 * timers mid-dispatch, the dialog and coin helpers, string lookup, culture-independent remote
 * config parsing, and template lookup by key and prefix. The facts that start the game step frames
 * with TestGame.Run or TestGame.Until before asserting.
 */
using MiniFramework;
using UnityEngine;
using UnityStub;
using Xunit;

// [Own classes]: the rules the jobs rest on in the game's own framework and tables.
public class OwnClassesTests
{
    [Fact]
    public void UIManagerReusesAViewKeptOnCloseAndReloadsOneDestroyedOnClose()
    {
        TestGame.Start();
        var guide = UIManager.OpenWindow<GuidView>();
        TestGame.Run(0.1f);
        UIManager.CloseWindow<GuidView>();
        TestGame.Run(0.1f);
        // GuidView is kept on close: the instance survives as an inactive object, so opening it
        // again returns the same object and reactivates it.
        Assert.True(guide != null && !guide.gameObject.activeSelf);
        Assert.Same(guide, UIManager.OpenWindow<GuidView>());
        Assert.True(guide.gameObject.activeSelf);

        var home = UIManager.GetWindow<HomeView>();
        UIManager.CloseWindow<HomeView>();
        TestGame.Run(0.1f);
        // HomeView is destroyed on close, so the held reference compares equal to null, the way a
        // destroyed UnityEngine.Object does.
        Assert.True(home == null);
        Assert.False(UIManager.IsActiveWindow<HomeView>());
        // A fresh instance is loaded, not the destroyed one.
        Assert.NotSame(home, UIManager.OpenWindow<HomeView>());

        UIManager.CloseAllWindows();
        TestGame.Run(0.1f);
        Assert.False(UIManager.IsActiveWindow<HomeView>());
        Assert.False(guide.gameObject.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    class Listener
    {
        public MsgHandle bus;
        public int a, b, r;
        public void A() { a++; }
        public void B() { b++; }
        /// <summary>
        /// R removes itself from the bus while it is being dispatched, which is the case the second
        /// half of the test exercises.
        /// </summary>
        public void R() { r++; bus.Remove(Def.Msg.UPDATE_CAMERA_TRANSFORM, R); }
        /// <summary>
        /// A static counter, so a static method can be added and removed as a listener alongside
        /// instance methods.
        /// </summary>
        public static int s;
        public static void S() { s++; }
    }

    [Fact]
    public void MsgHandleRemovesTheGivenListenerAndCallsTheNextAfterOneThatRemovesItself()
    {
        var bus = new MsgHandle();
        var l = new Listener { bus = bus };
        bus.Add(Def.Msg.CAMERA_PICTURE, l.A);
        bus.Add(Def.Msg.CAMERA_PICTURE, l.B);
        bus.Add(Def.Msg.CAMERA_PICTURE, Listener.S);
        bus.Remove(Def.Msg.CAMERA_PICTURE, l.A);
        bus.Remove(Def.Msg.CAMERA_PICTURE, Listener.S);
        bus.Dispatcher(Def.Msg.CAMERA_PICTURE);
        // Only B survives the two removals, so one dispatch gives (0, 1, 0).
        Assert.Equal((0, 1, 0), (l.a, l.b, Listener.s));

        bus.Add(Def.Msg.UPDATE_CAMERA_TRANSFORM, l.R);
        bus.Add(Def.Msg.UPDATE_CAMERA_TRANSFORM, l.B);
        bus.Dispatcher(Def.Msg.UPDATE_CAMERA_TRANSFORM);
        bus.Dispatcher(Def.Msg.UPDATE_CAMERA_TRANSFORM);
        // The first dispatch runs R (r = 1), which removes itself, and B still runs after it (b =
        // 2). The second dispatch reaches only B (b = 3), giving (1, 3).
        Assert.Equal((1, 3), (l.r, l.b));
    }

    class Ticks
    {
        public int n;
        public Ticks drop;
        /// <summary>
        /// Unregisters by the hash code of another Ticks instance while the timer loop is still
        /// running.
        /// </summary>
        public void Tick(float time) { n++; if (drop != null) TimerManager.Ins.UnRegisterTimer(drop.GetHashCode()); }
    }

    [Fact]
    public void TimerManagerGoesOnWhenACallbackUnregistersOtherTimers()
    {
        TimerManager.Init();
        Ticks a = new Ticks(), c = new Ticks(), b = new Ticks { drop = a };
        TimerManager.Ins.RegisterTimer(1, 0, null, a.Tick);
        TimerManager.Ins.RegisterTimer(1, 0, null, a.Tick);
        TimerManager.Ins.RegisterTimer(1, 0, null, c.Tick);
        TimerManager.Ins.RegisterTimer(1, 0, null, b.Tick);
        TimerManager.Ins.UpdateTimes(1);
        TimerManager.Ins.UpdateTimes(1);
        // (0, 2, 2) means neither of a's two timers ever fires once b's callback drops them, while
        // c and b each fire on both updates, so the loop carries on past the removed entries.
        Assert.Equal((0, 2, 2), (a.n, b.n, c.n));
    }

    [Fact]
    public void ADialogWithOnlyAMessageClosesFromOkAndCoinsWithoutASourceAreAdded()
    {
        TestGame.Start();
        DialogBox.Create("message");
        TestGame.Run(0.1f);
        TestGame.Click("DialogBox/btns/sure");
        Assert.False(TestGame.Shown("DialogBox"));

        GoldView.AddGold(50);
        // Until is used because the coins may reach UserData only after some frames, not at once.
        Assert.True(TestGame.Until(() => UserData.Single.gold == 50));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void GetStringGivesTheTextOfAKnownIdAndEmptyForAMissingOne()
    {
        TestGame.Start();
        Assert.Equal("Level {0}", Common.GetString("10037"));
        // A missing id gives an empty string, not null or an exception.
        Assert.Equal(string.Empty, Common.GetString("99999"));
    }

    [Fact]
    public void RemoteConfigReadsADecimalWithAPointWhateverTheDevicesLocale()
    {
        TestGame.Start();
        PlayerPrefs.SetString("rmtcfg_interstitial_delay", "1.5");
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        // Under de-DE, a culture-sensitive parse would read the point as a group separator and
        // give 15. The old culture is restored in finally, so other tests are not affected.
        try { Assert.Equal(1.5f, RemoteConfig.GetRemoteConfigFloatValue("interstitial_delay")); }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void TemplatesFindByWholeKeyAndListByKeyPrefix()
    {
        Assert.Equal("hair_04", ItemTemplate.Tem("hair_04").key);
        Assert.Null(ItemTemplate.Tem("hair"));
        Assert.Single(RollerTemplate.Lis("hair"));
        // "hai" finds nothing where "hair" finds one entry, so a bare string start is not enough
        // to match.
        Assert.Empty(RollerTemplate.Lis("hai"));
        // Lis with no argument lists every template in the table.
        Assert.Equal(RollerTemplate.Dic().Count, RollerTemplate.Lis().Count);
    }
}
