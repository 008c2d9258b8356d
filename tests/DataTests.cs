using Newtonsoft.Json.Linq;
using System.IO;
using UnityEngine;
using Xunit;

public class DataTests
{
    [Fact]
    public void GameVariablesLoadTheBalancingFileThroughTheGamesLoader()
    {
        GameWorld.Fresh();
        GameVariables variables = ScriptableObject.CreateInstance<GameVariables>();
        variables.name = GameVariables.AssetPath;
        variables.Load();

        TextAsset file = Resources.Load<TextAsset>("GameBalancing/_GameVariables");
        JObject json = JObject.Parse(file.text);
        Assert.Equal((int)json["PlayerWallet"]["GoldInitial"], variables.PlayerWallet.GoldInitial);
        Assert.Equal((int)json["PlayerWallet"]["CashInitial"], variables.PlayerWallet.CashInitial);
        Assert.True(variables.PlayerWallet.GoldInitial > 0);
    }

    [Fact]
    public void TheStartLoadsTheGamesDataThroughItsOwnLoaders()
    {
        GameWorld.Boot();
        GameWorld.Run("call panelEula OnButton_Accept", "wait 3");
        Assert.DoesNotContain(GameWorld.Log, l => l.Contains("Exception"));
        Warehouse warehouse = GameManager.Instance.MyWareHouse;
        Assert.True(warehouse.MyCharMasterCollection.GetCharacterDicionary().Count >= 2);
        Assert.True(GameManager.Instance.MyStoreDataManager.m_StoreData.m_StoreSectionList.Count >= 2);
    }
}
