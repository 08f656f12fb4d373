using System.IO;
using Quadevex;
using UnityEngine;
using Xunit;

public class PageUpdaterTests : GameTest
{
    PageUpdater MakeEulaUpdater(string remoteFolder)
    {
        GameObject manager = new GameObject("UpdateManagerRoot");
        GameObject page = new GameObject("eula");
        page.transform.parent = manager.transform;
        PageUpdater updater = page.AddComponent<PageUpdater>();
        updater.pageName = "eula.htm";
        updater.remoteURL = "file://" + remoteFolder;
        manager.AddComponent<UpdateManager>();
        return updater;
    }

    [Fact]
    public void RemotePageIsCopiedAndStartupCompletes()
    {
        string remote = NewFolder("remote");
        File.WriteAllText(Path.Combine(remote, "eula.htm"), "<html>remote licence v2</html>");
        PageUpdater updater = MakeEulaUpdater(remote);
        // The assertions expect the copy and startup to be done within these three frames.
        Engine.RunFrames(3);

        Assert.Equal("<html>remote licence v2</html>", File.ReadAllText(updater.LocalPath));
        Assert.True(UpdateManager.Instance.IsStart);
        // The manager hands out the local copy's path as a file URL for the EULA page.
        Assert.Equal("file://" + updater.LocalPath, UpdateManager.Instance.GetPagePath(PAGE.EULA));
    }

    [Fact]
    public void WithNoRemotePageTheStoredCopyStays()
    {
        // The stored copy is written straight into dataPath, which GameTest made the persistent
        // data folder; LocalPath is expected to resolve to this file.
        File.WriteAllText(Path.Combine(dataPath, "eula.htm"), "<html>stored</html>");
        PageUpdater updater = MakeEulaUpdater(NewFolder("empty"));
        Engine.RunFrames(3);

        Assert.Equal("<html>stored</html>", File.ReadAllText(updater.LocalPath));
        Assert.True(UpdateManager.Instance.IsStart);
    }
}
