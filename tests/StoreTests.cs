using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class StoreTests
{
    public static int Figure(string screen, string label)
    {
        return int.Parse(Regex.Match(screen, Regex.Escape(label) + @": ([\d,]+)").Groups[1].Value.Replace(",", ""));
    }

    [Fact]
    public void ARealMoneyItemStaysUnpaidAndASoftCurrencyItemTakesItsPriceFromTheWallet()
    {
        string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        string[] s = Regex.Split(GameWorld.RunStart(dataDir, GameWorld.Home.Concat(new[] {
            "call PanelMenuNavigation OnAttemptNavigation STORE", "wait 3", "call gridNav/04_Nav OnButton_Select", "wait 3",
            "call objGroups/00_Group/gridItems/03_Item OnButton_Purchase", "call PanelPopupStoreBundleInfo OnButton_Purchase", "wait 3", "screen",
            "call PanelPopupOk OnButton_Center", "call gridNav/03_Nav OnButton_Select", "wait 3", "screen",
            "call objGroups/00_Group/gridItems/06_Item OnButton_Purchase", "call PanelPopupStoreItemInfo OnButton_Purchase", "wait 3", "screen" }).ToArray()),
            "\n> screen\n");
        Assert.Equal(4, s.Length);
        Assert.Contains("Billing: purchase bundle_starter unpaid", s[0]);
        Assert.Contains("labelIAPPrice: $", s[1]);
        Assert.Contains("Purchase failed", s[1]);
        Assert.Equal(Figure(s[2], "labelHardCurrency"), Figure(s[1], "labelHardCurrency"));
        Assert.Equal(Figure(s[2], "labelSoftCurrency"), Figure(s[1], "labelSoftCurrency"));
        Assert.Contains("gridItems/01_Item/labelTitle", s[2]);
        int price = Figure(s[2], "objGroups/00_Group/gridItems/06_Item/labelCost");
        Assert.True(price > 0);
        Assert.Equal(Figure(s[2], "labelSoftCurrency") - price, Figure(s[3], "labelSoftCurrency"));
        Assert.Equal(Figure(s[2], "labelHardCurrency"), Figure(s[3], "labelHardCurrency"));
        Assert.Contains("Purchase complete", s[3]);
        Assert.Contains("gridItems/00_Reward/labelCount: x3", s[3]);
    }

    [Fact]
    public void ACharacterBoughtForGoldShowsItsPopupAndJoinsTheSquad()
    {
        string[] s = GameWorld.RunStart(Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N")), GameWorld.Home.Concat(new[] {
            "call PanelMenuNavigation OnAttemptNavigation STORE", "wait 3", "call gridNav/02_Nav OnButton_Select", "wait 3",
            "call objGroups/01_Group/gridItems/01_Item OnButton_Purchase", "wait 1", "screen", "call PanelPopupStoreItemInfo OnButton_Purchase", "wait 3",
            "call PanelPopupItemReward ClosePopup", "call Nav_1 OnButton_Select", "wait 2", "screen" }).ToArray()).Split("> screen");
        Assert.Contains("PanelPopupStoreItemInfo\n  labelTitle: Titan Crowe", s[1]);
        Assert.Equal(Figure(s[1], "labelSoftCurrency") - Figure(s[1], "\n  labelCost"), Figure(s[2], "labelSoftCurrency"));
        Assert.Matches("gridSquadOwned/0._Select/objSquad/PanelMenuSquadListObject\\(Clone\\)/labelName: TITAN CROWE", s[2]);
    }
}
