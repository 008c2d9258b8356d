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
}
