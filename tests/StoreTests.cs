using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

public class StoreTests
{
    public static int Figure(string screen, string label)
    {
        return int.Parse(Regex.Match(screen, Regex.Escape(label) + @": ([\d,]+)").Groups[1].Value.Replace(",", ""));
    }

    // The items' tab opens first, so its tiles are made before the day's offer in Bundles takes one, and their names don't change with the weekday.
    [Fact]
    public void ARealMoneyItemStaysUnpaidAndASoftCurrencyItemTakesItsPriceFromTheWallet()
    {
        string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        string[] s = Regex.Split(GameWorld.RunStart(dataDir, GameWorld.Home.Concat(new[] {
            "call PanelMenuNavigation OnAttemptNavigation STORE", "wait 3", "call gridNav/03_Nav OnButton_Select", "wait 3", "call gridNav/04_Nav OnButton_Select", "wait 3",
            "call objGroups/00_Group/gridItems/08_Item OnButton_Purchase", "call PanelPopupStoreBundleInfo OnButton_Purchase", "wait 3", "screen",
            "call PanelPopupOk OnButton_Center", "call objGroups/00_Group/gridItems/10_Item OnButton_Purchase", "call PanelPopupStoreBundleInfo OnButton_Purchase",
            "wait 1", "screen", "call PanelPopupSubscriptionInfo OnButton_Close", "wait 3",
            "call PanelPopupOk OnButton_Center", "call gridNav/03_Nav OnButton_Select", "wait 3", "screen",
            "call objGroups/00_Group/gridItems/03_Item OnButton_Purchase", "call PanelPopupStoreItemInfo OnButton_Purchase", "wait 3", "screen",
            "call PanelPopupItemReward ClosePopup", "call PanelMenuNavigation OnAttemptNavigation HOME", "wait 3", "call PanelPopupStoreBundleInfo OnButton_Close",
            "call featureNews/gridNews/00_Enemy OnButton_Select", "wait 3", "call PanelPopupStoreItemInfo OnButton_Close", "call gridNav/01_Nav OnButton_Select", "wait 3", "screen", "call gridNav/03_Nav OnButton_Select", "wait 3", "screen" }).ToArray()),
            "\n> screen\n");
        Assert.Equal(7, s.Length);
        Assert.Contains("Billing: purchase bundle_starter unpaid", s[0]);
        Assert.Contains("labelIAPPrice: $", s[1]);
        Assert.Contains("Purchase failed", s[1]);
        // The subscription's terms come first; closing them buys it, unpaid too.
        Assert.Contains("[UI Root/Camera/PanelPopupSubscriptionInfo(Clone)] PanelPopupSubscriptionInfo", s[2]);
        Assert.Contains("labelIAPPrice: $2.99/month", s[2]);
        Assert.Contains("Billing: purchase bundle_subscription unpaid", s[2]);
        Assert.Equal(Figure(s[3], "labelHardCurrency"), Figure(s[1], "labelHardCurrency"));
        Assert.Equal(Figure(s[3], "labelSoftCurrency"), Figure(s[1], "labelSoftCurrency"));
        Assert.Contains("gridItems/01_Item/labelTitle", s[3]);
        int price = Figure(s[3], "objGroups/00_Group/gridItems/03_Item/buttonCost/labelCost");
        Assert.True(price > 0);
        Assert.Equal(Figure(s[3], "labelSoftCurrency") - price, Figure(s[4], "labelSoftCurrency"));
        Assert.Equal(Figure(s[3], "labelHardCurrency"), Figure(s[4], "labelHardCurrency"));
        Assert.Contains("Purchase complete", s[4]);
        Assert.Contains("gridItems/00_Reward/objCount/labelCount: x3", s[4]);
        // Home (its offer closed), the day's offer in the home news opens the store's real-money tabs: the tiles that the items' tab left show the
        // cash packs' real-money prices alone, and back on the items' tab each shows its own currency price again.
        string cash = Regex.Match(s[5], @"(\S+_Item)/labelTitle: Cash pack small").Groups[1].Value;
        Assert.NotEqual("", cash);
        Assert.Contains(cash + "/buttonIAP/labelIAPPrice: $0.99", s[5]);
        Assert.DoesNotContain(cash + "/buttonCost/labelCost", s[5]);
        Assert.Matches(@"_Item/labelTitle: Level-up material\n  \S+_Item/buttonCost/labelCost: \d+", s[6]);
        Assert.DoesNotContain("labelIAPPrice", s[6].Substring(s[6].IndexOf("] PanelMenuStore\n", StringComparison.Ordinal)));
    }

    // Two revive kits take the cash; a third's 10 cash short are covered with gold (100 a cash) in the currency popup. A loot
    // case bought then moves the menu to its claim in Loot, and a tap on the navigation's Store opens the store again.
    [Fact]
    public void APurchaseShortOfCashIsPaidWithGoldInTheCurrencyPopup()
    {
        string[] s = GameWorld.RunStart(Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N")), GameWorld.Home.Concat(new[] {
            "call PanelMenuNavigation OnAttemptNavigation STORE", "wait 3", "call gridNav/03_Nav OnButton_Select", "wait 3",
            "call objGroups/00_Group/gridItems/05_Item OnButton_Purchase", "call PanelPopupStoreItemInfo OnButton_Add", "call PanelPopupStoreItemInfo OnButton_Purchase", "wait 3", "call PanelPopupItemReward ClosePopup",
            "call objGroups/00_Group/gridItems/05_Item OnButton_Purchase", "call PanelPopupStoreItemInfo OnButton_Purchase", "wait 3", "screen",
            "call PanelPopupCurrency OnButton_Center", "wait 3", "screen", "call PanelPopupItemReward ClosePopup", "call gridNav/02_Nav OnButton_Select", "wait 3",
            "call objGroups/00_Group/gridItems/00_Item OnButton_Purchase", "call PanelPopupStoreItemInfo OnButton_Purchase", "wait 3",
            "call PanelPopupItemReward OnButton_Close", "wait 3", "screen", "call Nav_7 OnButton_Select", "wait 3", "screen" }).ToArray()).Split("\n> screen\n");
        Assert.Equal(0, Figure(s[1], "labelHardCurrency"));
        Assert.Contains("labelInfo: You need 10 more cash. Convert?", s[1]);
        Assert.Contains("PanelPopupCurrency\n  labelCost: 1,000", s[1]);
        Assert.Equal(Figure(s[1], "labelSoftCurrency") - 1000, Figure(s[2], "labelSoftCurrency"));
        Assert.Equal(0, Figure(s[2], "labelHardCurrency"));
        Assert.Contains("PanelPopupItemReward\n  labelTitle: Purchase complete\n  gridItems/00_Reward/objInfo/labelInfo: +25%", s[2]);
        Assert.Contains("[UIManager/panelLoot] PanelMenuLoot\n", s[3]);
        Assert.Contains("[UIManager/panelStore] PanelMenuStore\n", s[4]);
    }

    // Past the tutorials (the in-game offers wait for the last), the store's in-game offer and the day's offer are each
    // bought once; neither is listed again, in this run or the next.
    [Fact]
    public void AnOfferBoughtOnceIsNoLongerListed()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        GameWorld.RunStart(dir, GameWorld.Home);
        string file = Path.Combine(dir, "playerprefs.json");
        JObject prefs = JObject.Parse(File.ReadAllText(file));
        JObject save = JObject.Parse((string)prefs["PlayerSaveData"]);
        save["progression"]["tutorial"] = new JArray(Enumerable.Range(0, (int)eTutorial.MAX));
        prefs["PlayerSaveData"] = save.ToString(Newtonsoft.Json.Formatting.None);
        File.WriteAllText(file, prefs.ToString());
        // Cash enough for any day's offer.
        JObject server = JObject.Parse(File.ReadAllText(Path.Combine(dir, "playblazer.json")));
        server["users"].First.First["wallet"]["currency_2"] = 100;
        File.WriteAllText(Path.Combine(dir, "playblazer.json"), server.ToString());
        string[] toOffers = { "call PanelMenuNavigation OnAttemptNavigation STORE", "wait 3", "call gridNav/04_Nav OnButton_Select", "wait 3", "screen" };
        // The tiles are the store's own, by the item's kind: the day's offer differs by weekday, so each is found by its title.
        string listed = GameWorld.RunAgain(dir, toOffers);
        string offer = Regex.Match(listed, @"gridItems/(\d\d_Item)/labelTitle: Offer store loot").Groups[1].Value;
        string daily = Regex.Match(listed, @"gridItems/(\d\d_Item)/labelTitle: Daily offer").Groups[1].Value;
        Assert.NotEqual("", offer);
        Assert.NotEqual("", daily);
        string[] s = GameWorld.RunAgain(dir, toOffers.Concat(new[] {
            "call objGroups/00_Group/gridItems/" + offer + " OnButton_Purchase", "call PanelPopupStoreItemInfo OnButton_Purchase", "wait 3",
            "call PanelPopupItemReward ClosePopup", "call objGroups/00_Group/gridItems/" + daily + " OnButton_Purchase",
            "call PanelPopupStoreItemInfo OnButton_Purchase", "wait 3", "call PanelPopupItemReward ClosePopup", "wait 1", "screen" }).ToArray())
            .Split("\n> screen\n");
        string next = GameWorld.RunAgain(dir, toOffers);
        foreach (string screen in new[] { s[2], next.Substring(next.LastIndexOf("> screen", StringComparison.Ordinal)) })
        {
            Assert.Contains("labelTitle: Bundle subscription", screen);
            Assert.DoesNotContain("Offer store loot", screen);
            Assert.DoesNotContain("Daily offer", screen);
        }
    }

    [Fact]
    public void ACharacterBoughtForGoldShowsItsPopupAndJoinsTheSquad()
    {
        string[] s = GameWorld.RunStart(Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N")), GameWorld.Home.Concat(new[] {
            "call PanelMenuNavigation OnAttemptNavigation STORE", "wait 3", "call gridNav/02_Nav OnButton_Select", "wait 3",
            "call objGroups/01_Group/gridItems/01_Item OnButton_Purchase", "wait 1", "screen", "call PanelPopupStoreItemInfo OnButton_Purchase", "wait 3",
            "call PanelPopupItemReward ClosePopup", "wait 1", "screen",
            "call objGroups/01_Group/gridItems/00_Item OnButton_Purchase", "call PanelPopupStoreItemInfo OnButton_Purchase", "wait 3",
            "call PanelPopupItemReward OnButton_Close", "wait 3", "screen", "call PanelPopupOverdriveReward OnButton_Close", "wait 3", "screen",
            "call Nav_1 OnButton_Select", "wait 2", "screen" }).ToArray()).Split("> screen");
        Assert.Contains("PanelPopupStoreItemInfo\n  labelTitle: Titan Crowe", s[1]);
        Assert.Equal(Figure(s[1], "labelSoftCurrency") - Figure(s[1], "\n  labelCost"), Figure(s[2], "labelSoftCurrency"));
        // Ace Marlow, owned already, comes as a duplicate: his overdrive reward popup (a one-star superstar has no overdrive
        // level to show) closes, the navigation back.
        Assert.Contains("PanelPopupOverdriveReward\n  labelTitle: ", s[3]);
        Assert.Contains("labelName: ACE MARLOW", s[3]);
        Assert.DoesNotContain("LVL", s[3]);
        Assert.DoesNotContain("PanelPopupOverdriveReward", s[4]);
        Assert.Contains("] PanelMenuNavigation\n", s[4]);
        Assert.Matches("gridSquadOwned/0._Select/objSquad/PanelMenuSquadListObject\\(Clone\\)/labelName: TITAN CROWE", s[5]);
    }
}
