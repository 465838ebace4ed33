using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
    [Fact]
    public void FinishingALevelSavesWhatTheNextStartLoads()
    {
        Boot();
        gameManager.currentmapFrags = 3;
        gameManager.currentGem = true;
        gameManager.helpList.Add("Tutorial");
        gameManager.crabCount = 4;
        gameManager.updateItems(0);
        Assert.True(File.Exists(saveFolder + "/dd.dat"));

        Host.Reset();
        Application.persistentDataPath = saveFolder;
        gameManager.persistentData = null;
        gameManager.crabCount = 0;
        Boot();
        Assert.Equal(3, gameManager.collectedStars[0]);
        Assert.Equal(3, gameManager.collectedFrags[0]);
        Assert.True(gameManager.collectedGems[0] && gameManager.perfect[0] && gameManager.completedLevels[0]);
        Assert.Equal(new[] { "Tutorial" }, gameManager.helpList);
        Assert.Equal(4, gameManager.crabCount);
    }

    [Fact]
    public void ASaveHoldingAnotherTypeIsRefused()
    {
        using (FileStream file = File.Create(saveFolder + "/dd.dat"))
        {
            new BinaryFormatter().Serialize(file, new System.Collections.Generic.List<string>());
        }
        Scenes.Managers();
        Host.Step();
        Assert.IsType<SerializationException>(Assert.Single(Host.Errors));
        Host.Errors.Clear();
    }
}
